# AVR firmware upgrade of the USB-connected meter. SC_Controller reads this file from its working
# folder, puts EXIT_ON_FAIL:TRUE in front and runs it; the firmware file is taken from its program
# folder. COM port X: the meter's FTDI USB serial port is looked up.
CONNECT:9999999999;X;921600;;;;SC;USB
UPLOADAVR:0000.0002.0004.0082.hex
PROGRAMAVR
REBOOT
DISCONNECT
