/*
 * Round-trips meter and measurement-point lists through BoImportMeters' spreadsheet export and
 * import, and reads the same kind of list from XML. The Excel tests write to a fresh temporary
 * .xlsx file and delete it in finally. The sheet-rule test builds raw sheets with BoExcel so that
 * the import's serial checks refuse them. The XML tests read in-memory UTF-8 streams, one indented
 * and one on a single line, and check how the connection type follows from the elements each entry
 * holds.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using BoMetDac;
using ClosedXML.Excel;
using DomainEntities;
using Xunit;
using ZalraNo.Model;

namespace SuiteTests.Db
{
    public class ImportExportTests
    {
        /// <summary>
        /// Builds one TCP entry on port 4001 with blank COM, modem and speed fields. The info code
        /// is "X" plus the serial from index 8 on, so "0508000002" gives "X02", which the
        /// round-trip test expects back.
        /// </summary>
        static LocationMeterInfo Entry(string serial, string ip, string point, double unom, DateTime installed)
        {
            Device d = Device.UserCreate();
            d.SerialNumber = serial;
            d.IpAddress = ip;
            d.IpPort = 4001;
            d.ComPort = d.PhoneNumber = d.Speed = "";
            LocationNode loc = LocationNode.UserCreate(point);
            loc.Unom = unom;
            loc.InfoCode = "X" + serial.Substring(8);
            return new LocationMeterInfo(new MeterWithData(d), installed, loc);
        }

        [Fact]
        public void ExportedSheetImportsAgain()
        {
            // A GUID name keeps concurrent runs from sharing a file, and the finally block removes
            // it even when an assertion fails.
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xlsx");
            try
            {
                DateTime installed = new DateTime(2019, 3, 4, 5, 6, 0);
                BoImportMeters.ExportMetersMPointsXlsx(new List<LocationMeterInfo> {
                    Entry("1058000001", "10.0.0.1", "Substation A", 230, installed),
                    Entry("0508000002", "10.0.0.2", "Substation B", 400, installed) }, file);

                List<LocationMeterInfo> read = BoImportMeters.ImportMetersMPointsXlsx(file);
                Assert.Equal(2, read.Count);
                Assert.Equal("1058000001", read[0].Meter.MeterSerial);
                // Entry sets no protocol, so DNP3 here is what the export and import yield for
                // this entry.
                Assert.Equal(MeterInfoModel.ProtocolType.DNP3, read[0].Meter.Meter.Protocol);
                Assert.Equal("10.0.0.2", read[1].Meter.Meter.IpAddress);
                Assert.Equal(4001, read[1].Meter.Meter.IpPort);
                Assert.Equal("Substation B", read[1].Location.Name);
                Assert.Equal(400, read[1].Location.Unom);
                Assert.Equal("X02", read[1].Location.InfoCode);
                // The install time has whole minutes only, so it must come back equal after
                // passing through a cell.
                Assert.Equal(installed, read[1].DeviceInstallTime);
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void SheetNeedsSerialFirstAndUniqueSerials()
        {
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xlsx");
            try
            {
                XLWorkbook wb = BoExcel.CreateWorkBook();
                IXLWorksheet sheet = BoExcel.CreateWorkSheet(wb, "Meters");
                // The first row is the header. The two serials differ only by a leading zero, and
                // the import counts them as the same meter, so the sheet is refused as a
                // duplicate.
                BoExcel.WriteFirstRows(sheet, new List<object[]> {
                    new object[] { "Serial Number", "Measurement Point Unique Name", "Modem Phone Number" },
                    new object[] { "508000003", "P1", "46123" },
                    new object[] { "0508000003", "P2", "" } });
                BoExcel.SaveXlsxFile(file, wb);
                Assert.Contains("appears twice", Assert.Throws<Exception>(() => BoImportMeters.ImportMetersMPointsXlsx(file)).Message);

                // Each case starts a new workbook and overwrites the same file.
                wb = BoExcel.CreateWorkBook();
                BoExcel.WriteFirstRows(BoExcel.CreateWorkSheet(wb, "Meters"), new List<object[]> {
                    new object[] { "IpAddress", "SerialNumber" }, new object[] { "1.2.3.4", "0508000004" } });
                BoExcel.SaveXlsxFile(file, wb);
                // A sheet whose first header is not the serial column is refused, even though it
                // has a serial column further on.
                Assert.Contains("First column", Assert.Throws<Exception>(() => BoImportMeters.ImportMetersMPointsXlsx(file)).Message);

                // Without a measurement point column the rows have no point to compare.
                wb = BoExcel.CreateWorkBook();
                BoExcel.WriteFirstRows(BoExcel.CreateWorkSheet(wb, "Meters"), new List<object[]> {
                    new object[] { "SerialNumber" }, new object[] { "0508000005" }, new object[] { "0508000006" } });
                BoExcel.SaveXlsxFile(file, wb);
                // Two distinct serials give two entries, and nothing is refused.
                Assert.Equal(2, BoImportMeters.ImportMetersMPointsXlsx(file).Count);
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void XmlImport()
        {
            // The first entry has a nine-digit serial, a COM port and a modem number. The second
            // has only an IP address and port.
            string xml = @"<MetersLocations>
  <MeterLocation>
    <SerialNumber>508000005</SerialNumber>
    <ComPort>COM3</ComPort>
    <ModemPhoneNumber>0461234</ModemPhoneNumber>
    <MeasurementPointUniqueName>Farm</MeasurementPointUniqueName>
    <NominalVoltage>230</NominalVoltage>
    <InstallTime>2018-06-01 12:00</InstallTime>
  </MeterLocation>
  <MeterLocation>
    <SerialNumber>1058000006</SerialNumber>
    <IpAddress>10.1.1.6</IpAddress>
    <IpPort>502</IpPort>
  </MeterLocation>
</MetersLocations>";
            List<LocationMeterInfo> read = BoImportMeters.ImportMetersMPointsXml(new MemoryStream(Encoding.UTF8.GetBytes(xml)));
            Assert.Equal(2, read.Count);
            // The nine-digit serial comes back padded with a leading zero to ten digits.
            Assert.Equal("0508000005", read[0].Meter.MeterSerial);
            // A COM port together with a modem number reads as a modem connection.
            Assert.Equal(Device.CONN_TYPE_MODEM, read[0].Meter.Meter.ConnectionType);
            Assert.Equal(230, read[0].Location.Unom);
            // The InstallTime text in year-month-day hour:minute form is parsed to the minute.
            Assert.Equal(new DateTime(2018, 6, 1, 12, 0, 0), read[0].DeviceInstallTime);
            // An IP address makes the entry a TCP socket connection, and its IpPort is taken over.
            Assert.Equal(Device.CONN_TYPE_TCP_SOCKET, read[1].Meter.Meter.ConnectionType);
            Assert.Equal(MeterInfoModel.ProtocolType.DNP3, read[1].Meter.Meter.Protocol);
            Assert.Equal(502, read[1].Meter.Meter.IpPort);
        }

        [Fact]
        public void XmlImportWithoutWhitespace()
        {
            // Same element names with no whitespace between them. The first entry also carries a
            // Name element, while the location name still comes from MeasurementPointUniqueName.
            string xml = "<MetersLocations><MeterLocation><SerialNumber>0508300001</SerialNumber><Name>A</Name>"
                + "<IpAddress>10.1.1.1</IpAddress><IpPort>4001</IpPort><MeasurementPointUniqueName>Farm</MeasurementPointUniqueName>"
                + "</MeterLocation><MeterLocation><SerialNumber>0508300002</SerialNumber><ComPort>COM4</ComPort>"
                + "<BaudRate>9600</BaudRate></MeterLocation></MetersLocations>";
            List<LocationMeterInfo> read = BoImportMeters.ImportMetersMPointsXml(new MemoryStream(Encoding.UTF8.GetBytes(xml)));
            Assert.Equal(2, read.Count);
            Assert.Equal("0508300001", read[0].Meter.MeterSerial);
            Assert.Equal("10.1.1.1", read[0].Meter.Meter.IpAddress);
            Assert.Equal(4001, read[0].Meter.Meter.IpPort);
            Assert.Equal("Farm", read[0].Location.Name);
            Assert.Equal("0508300002", read[1].Meter.MeterSerial);
            // A COM port without a modem number reads as a serial connection, and BaudRate lands
            // in Speed as text.
            Assert.Equal(Device.CONN_TYPE_SERIAL, read[1].Meter.Meter.ConnectionType);
            Assert.Equal("9600", read[1].Meter.Meter.Speed);
        }
    }
}
