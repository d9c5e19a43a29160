/*
 * Runs the form's connect, abort and disconnect cycle with a meter and routes the meter's command
 * results to the screen. The connect button checks the selected connection, saves its details to
 * settings and picks a serial or TCP port wrapper. It then hands both to a background worker,
 * whose Connect opens the link and builds the command controller. Connect then reads system info,
 * configuration and versions in that order and starts periodic updates. Results come back through
 * CommandCompleted and are queued onto the UI thread, where UpdateView handles them by method
 * name. The steps share guiMode, aborting, pendingConnection and the static State.
 */
using System;
using System.IO;
using System.ComponentModel;
using System.Management;
using System.Drawing;
using System.Threading;
using System.Drawing.Drawing2D;
using System.Diagnostics;
using System.Windows.Forms;

using System.Resources;
using System.Runtime.CompilerServices;
using Microsoft.Win32;
using BoSC;
using DevExpress;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.LookAndFeel;
using DevExpress.XtraGauges.Core.Model; // assembly DevExpress.XtraGauges.v11.2.Core (needed for indicator lights IStateIndicator)
using IxviRio;
using SmoothProgressBar;
using ZalraNo;
using DorviDor;
using ZalraNo.Model;
using ZalraNo.Connection;
using ZalraNo.Model.Event;
using ZalraNo.Utils;
using ZalraNo.Parsing;
using SC_Controller.ViewObjects;
using SC_Controller.Utilities;
using SC.DomainEntities;


namespace SC_Controller
{
    /// <summary>
    /// Summary description for Main.
    /// </summary>
    public partial class Main : DevExpress.XtraEditors.XtraForm
	{
		
		#region Connection Logic

		/// <summary>
		/// Behaves as a three-way toggle keyed on guiMode: in INITIAL it starts a connection, in
		/// ENABLE_ABORT_CONNECTION it aborts the pending one, and in any other mode it disconnects.
		/// </summary>
		private void btnConnect_Click(object sender, System.EventArgs e)
		{
			if (guiMode == GuiModeType.INITIAL)
			{
				try
				{
     
                    // Enable package logging
                    Logger.ForceEnablePackageLog(true);
                    // The log goes to SC_Controller\log.txt under the per-user local application
                    // data folder.
                    Logger.SetLogPath(Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData), "SC_Controller\\log.txt"));

                    Logger.LogApplicationInfo();

					// EditValue must be a ViewConnection_ConnectionInfo; any other value throws
					// InvalidCastException, which the outer catch reports before calling
					// Disconnect.
					ValidatedConnection vc = ((ViewConnection_ConnectionInfo)txtMeterInfo.EditValue).Connection;                    
					
					MeterInfoModel mim = vc.MeterInfo;
                    // Serial is the default wrapper; only TCP_SOCKET and GPRS replace it below, so
                    // USB and MODEM both use the serial wrapper.
                    IMCOM_PortWrapperInterface iPortWrapper = new MCOM_SerialPort();

                    // ConnType is read here, before the USB branch overwrites it with "USB". Modem
                    // links get the abort-enabled state so this same button can cancel a slow
                    // dial; all other links just have their actions disabled.
                    if (mim.ConnType == "MODEM")
                        SetEnableAbortConnectionState();
                    else
						DisableActions();

		
					// Reset on every attempt; RunAutoUpdateUsbIfNecessary reads this flag to
					// decide whether system info was read.
					State.USB = false;
					if (vc.Type == ValidatedConnection.ValidConnectionType.USB)
					{
						State.USB = true;

						try
						{
							// The parse only checks that the speed text is an integer and its
							// result is discarded; Speed keeps the text. Text such as "abc"
							// throws, and the catch restores the no-connection state.
							int inttest = Int32.Parse(cbSpeed.Text);
							mim.Speed = cbSpeed.Text;
							mim.ComPort = vc.ComPort;							
							mim.SerialNumber = vc.UnitSystemInfo.SerialNumber;
                            // USB links are forced to PQ200, so Connect later reads system info
                            // and versions for them.
                            mim.Protocol = MeterInfoModel.ProtocolType.PQ200;
						}
						catch (Exception ex)
						{
							Trace.WriteLine("Please select a valid connection", "W");
							DebugPrint(ex.ToString());
							SetNoConnectionState();
							return;
						}

						mim.ConnType = "USB";
					}
					else
					{
                        // Non-USB connection

						#region checkData
						if (mim.SerialNumber.Length != 10)
						{
							// A serial number must have exactly 10 characters. A null SerialNumber
							// throws in the check, and the outer catch handles it.
							Trace.WriteLine("Invalid serial", "W");
							SetNoConnectionState();
							return;
						}

						// Settings are assigned step by step but persisted only by Save further
						// down. An early return after a failed check leaves the in-memory values
						// changed but unsaved.
						Properties.Settings.Default.serial = mim.SerialNumber;
						Properties.Settings.Default.connType = mim.ConnType;

						if ((mim.ConnType == "TCP_SOCKET") || (mim.ConnType == "GPRS"))
						{
							try
							{
								// Only the port is checked as an integer; IpAddress is stored as
								// given.
								int test = Int32.Parse(mim.IpPort);
							}
							catch
							{
								Trace.WriteLine("Wrong format for IP address or port", "W");
								SetNoConnectionState();
								return;
							}

							Properties.Settings.Default.ipString = mim.IpAddress;
							Properties.Settings.Default.ipPortString = mim.IpPort;
							// Replaces the serial default, so pendingConnection and the worker
							// both receive the TCP wrapper.
							iPortWrapper = new ZalraNo.Connection.MCOM_TCP_Socket();

						}
						else
						{
							if (mim.ConnType == "MODEM")//modem
							{
								try
								{
									// The number must parse as Int64, so a value such as "0123
									// 456" with a space or dash is rejected.
									long test = Int64.Parse(mim.PhoneNumber);
								}
								catch
								{
									Trace.WriteLine("Wrong format for phone number", "W");
									SetNoConnectionState();
									return;
								}

								Properties.Settings.Default.phone = mim.PhoneNumber;
							}

							try
							{
								// Strips the prefix so "COM3" becomes "3", and the stripped form
								// is what the model and settings keep. The USB branch stores
								// vc.ComPort without stripping it.
								mim.ComPort = mim.ComPort.Replace("COM", "");
								int pUtest = Int32.Parse(mim.ComPort);
								int test = Int32.Parse(mim.Speed);
							}
							catch
							{
								Trace.WriteLine("Please select a valid Com port and a speed", "W");							
								SetNoConnectionState();
								return;
							}

							Properties.Settings.Default.comPortModem = mim.ComPort;
							Properties.Settings.Default.speedModem = mim.Speed;
						}

						#endregion
						Properties.Settings.Default.Save();
					}

					// Kept so that a second click, in ENABLE_ABORT_CONNECTION mode, can call
					// AbortConnection on this same wrapper.
					pendingConnection = iPortWrapper;

					// DoWork unpacks the array in this order (model, wrapper). If the worker is
					// still busy, RunWorkerAsync throws InvalidOperationException and the catch
					// below disconnects.
					bgwConnectButton.RunWorkerAsync(new object[] {mim, iPortWrapper});

				}
				catch (Exception ex)
				{
					HandleException(ex);
					Disconnect();
				}
			}
			else if (guiMode == GuiModeType.ENABLE_ABORT_CONNECTION)
			{
				try
				{

					if (pendingConnection != null)
					{
						// The wrapper is asked to abort before the aborting flag is set.
						pendingConnection.AbortConnection(true);
						// Ensure we don't launch into Connect method when the abort connection occurs
						// Needed in cases when the abort occurs close to completing a connect
						aborting = true;
						DisableActions();

						Trace.WriteLine(AppTextsCalrevel.ABORTING + "..." , "I");
					}
				}
				catch
				{
					// If the abort call throws, the flag is cleared so Connect goes on normally.
					aborting = false;
				}

			}
			else
			{
				Disconnect();
			}
		}

		/// <summary>
		/// Runs on the background worker thread, so it touches the UI through InvokeHelper or
		/// methods that marshal themselves. Any exception ends in Disconnect; while aborting is
		/// set, the error is not reported.
		/// </summary>
		private void Connect(object[] args)
		{
			try
			{
				// The 'as' casts give null for wrong types; a null wrapper then throws at
				// pw.Connect and is caught below.
				MeterInfoModel mim = args[0] as MeterInfoModel;
				IMCOM_PortWrapperInterface pw = args[1] as IMCOM_PortWrapperInterface;

				Trace.WriteLine(AppTextsCalrevel.CONNECTING + "...", "I");
                int start = System.Environment.TickCount;

				COMEventArgs eventArgs = pw.Connect(mim);
				
				if (!eventArgs.Success)
				{
					int now = System.Environment.TickCount;
					int prevSecs = -1;
					// On failure, a countdown to 20 s after start is written before throwing. For
					// example, a failure after 5000 ms gives floor(15000/1000)=15, so "15...",
					// "14..." and so on down to "0..." are printed, each once, with the loop
					// checking every 100 ms.
					while (now < start + 20000)
					{
						int secs = (int)Math.Floor((double)(start + 20000 - now) / (double)1000);
						if (secs != prevSecs)
						{
							prevSecs = secs;
							Trace.Write(prevSecs.ToString() + "...", "W");
						}
						Thread.Sleep(100);

						Application.DoEvents();
						
						now = System.Environment.TickCount;
					}
					Trace.Write(System.Environment.NewLine, "W");

					throw new Exception(AppTextsCalrevel.CONNECTION_FAILED + System.Environment.NewLine + eventArgs.Message);
				}
				
				// Replaces any previous controller; the two handlers attached here are the only
				// route by which command results reach UpdateView and the progress bar.
				State.CurrentCommandController = new CommandController(mim, pw);
				State.CurrentCommandController.CommandCompleted += new CommandController.CommandCompletedEventHandler(CommandController_CommandCompleted);


				State.CurrentCommandController.DownloadedPercent += new ZalraNo.Connection.CommandController.PercentEventHandler(CommandController_DownloadedPercent);

				SetWaveformFlickerHarmonicsSetting();
				
				if (mim.ConnType == "MODEM")
				{
					Trace.WriteLine(AppTexts_SC.INITIALIZING_MODEM_CONNECTION + "..." ,"I");
					
					// 100 passes of 200 ms give a 20 s settle time for the modem, checking the
					// abort flag on each pass. The return on abort leaves the method, skipping the
					// flag reset and the USB update check at the end.
					for (int i = 0; i < 20 * 5; i++)
					{
						if (aborting)
						{
							aborting = false;
							Disconnect();
							return;
						}
						Thread.Sleep(200);						
					}				
				}

				Trace.WriteLine(AppTextsCalrevel.CONNECTED, "I");

                // Temp solution; forcing protocol for meters with serial prefix 050801
                if (State.CurrentCommandController.ConnectedMeter.SerialNumber.StartsWith("050801"))
                {
                    // The override happens after the link opens, so it affects the login below and
                    // every later PQ200 check.
                    State.CurrentCommandController.ConnectedMeter.Protocol = MeterInfoModel.ProtocolType.PQ100;
                }              

                // Mimimum required for PQ200 communication
                if (State.CurrentCommandController.ConnectedMeter.Protocol == MeterInfoModel.ProtocolType.PQ100)
                {
                    // A failed login throws, which leads to Disconnect in the outer catch.
                    COMEventArgs loginEventArgs = State.CurrentCommandController.Connection.PQ100Login(State.CurrentCommandController.ConnectedMeter);

                    if (!loginEventArgs.Success)
                        throw new Exception("Login failed");
                }
				
				// meter name. usually not used
				
				string meterName = State.CurrentCommandController.ConnectedMeter.MeterName;
				
				// Falls back to the serial number in brackets; serial 1234567890 shows as
				// "[1234567890]".
				if (string.IsNullOrEmpty(meterName))
					meterName = "[" + State.CurrentCommandController.ConnectedMeter.SerialNumber + "]";

				Utilities.InvokeHelper.SetText(groupControl1, meterName);

                Thread.Sleep(300);
			
                Application.DoEvents();

				// Get unit system info
				CommandData cd = new CommandData();
				

				// PQ200
				if (State.CurrentCommandController.ConnectedMeter.Protocol == MeterInfoModel.ProtocolType.PQ200)
				{
					cd.Command = "GetSystemInfo";
					SystemInfo si = null;

					// The system info, configuration and version reads all use this same pattern.
					// A no-carrier exception is rethrown at once; any other failure gets one retry
					// with the same CommandData, and a failing retry propagates.
					try
					{
						byte[] siBytes = State.CurrentCommandController.RunCommandNoThread(cd);
						si = Parser.ParseSystemInfo(siBytes);
					}
					catch (Exception ex)
					{
						if (HelperGeneral.ExceptionIsNoCarrier(ex))
							throw ex;
						else
						{
							// Try again in case data transfer failed
							si = Parser.ParseSystemInfo(State.CurrentCommandController.RunCommandNoThread(cd));
						}


					}


					// A null parse result counts as failure, so a connection is never left without
					// system info on this path.
					if (si == null)
						throw new Exception("Failed to get system info");

					State.CurrentSystemInfo = si;
					
					// IPPMode shows a fixed product name instead of the model name the meter
					// reports.
					if (Utilities.Utilities.IPPMode)
					{
						Utilities.InvokeHelper.SetText(lblModel, Utilities.Utilities.IPP_ProductName);
					}
					else
					{
						Utilities.InvokeHelper.SetText(lblModel, State.CurrentSystemInfo.ModelName);
					}

					Utilities.InvokeHelper.SetText(lblSerialConnected, State.CurrentSystemInfo.SerialNumber);

					// The static event is raised on this worker thread, so its subscribers run
					// here too.
					OnSysInfoRead(new EventArgs());
				}
			
				
				
				// Get the meter configuration
				cd.Command = "ReadConfig";
				
				ParameterCollection pc = null;

				try
				{
					int startGetConfig = System.Environment.TickCount;
					pc = Parser.ParseParameters(State.CurrentCommandController.RunCommandNoThread(cd));
					int endtGetConfig = System.Environment.TickCount;
				}
				catch (Exception ex)
				{
					if (HelperGeneral.ExceptionIsNoCarrier(ex))
						throw ex;
					else
					{
						// Try again in case data transfer failed
						pc = Parser.ParseParameters(State.CurrentCommandController.RunCommandNoThread(cd));
					}
				}

				if (pc == null)
					throw new Exception("Failed to get configuration");

				// Stored before UpdateViewConfiguration and OnConfigRead, which read it from
				// State.
				State.CurrentConfiguration = pc;

                UpdateViewConfiguration();

                OnConfigRead(new EventArgs());

                // A failure while enabling the menu items is ignored so that the connection
                // sequence goes on.
                try
                {
                    configurationToolStripMenuItem.Enabled = true;
                    updateFirmwareToolStripMenuItem.Enabled = true;                   
                }
                catch
                {
                }
			

				// PQ200
				
                if (State.CurrentCommandController.ConnectedMeter.Protocol == MeterInfoModel.ProtocolType.PQ200)
				{
                    // Get the meter versions                
                    cd.Command = "GetVersionsSC";

                    Versions_SC vs = null;
                    try
                    {
                        vs = Parser.ParseVersionsSC(State.CurrentCommandController.RunCommandNoThread(cd));
                    }
                    catch (Exception ex)
                    {
                        if (HelperGeneral.ExceptionIsNoCarrier(ex))
                            throw ex;
                        else
                        {
                            // Try again in case data transfer failed
                            vs = Parser.ParseVersionsSC(State.CurrentCommandController.RunCommandNoThread(cd));
                        }
                    }

                    if (vs == null)
                        throw new Exception("Failed to get versions");

                    State.CurrentVersions = vs;

                    // Called directly from the worker thread, and aboutForm must already exist.
                    UpdateViewVersionsSC();
				}

                // Must come after the version read, because it reads State.CurrentVersions.
                EnableDisableByConfigModelVersions();			
				
				// Start the update of the parameters
				State.CurrentCommandController.StartUpdate();
                // Live flicker/harmonics and waveform polling are both switched on once updates
                // start.
                State.CurrentCommandController.UpdateFlickerHarmonics = State.CurrentCommandController.UpdateWaveform = true;
				
				SetConnectionState();

			}
			catch (Exception ex)
			{
				// During an abort, the resulting exception is expected and is not reported;
				// Disconnect runs in both cases.
				if (!aborting)
					HandleException(ex);
				Disconnect();
			}

			// Cleared on every path that reaches here, so the next connect starts without a stale
			// abort.
			aborting = false;

			// Runs after a failed connection as well; it has its own catch.
			RunAutoUpdateUsbIfNecessary();
		}



		private void bgwConnectButton_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
		{
			// The worker thread takes the same culture as the UI, so text parsed and formatted
			// here matches the form.
			Thread.CurrentThread.CurrentUICulture = Thread.CurrentThread.CurrentCulture = cultureInfoToUse;
			object[] oList = (object[])e.Argument;
			Connect(oList);
		}

		/// <summary>
		/// Tears down whatever exists and always returns the GUI to the no-connection state.
		/// </summary>
		private void Disconnect()
		{
			try
			{
				try
				{
					DisableActions();

					// With no controller, the NullReferenceException is swallowed and
					// configForm.Hide is skipped; the finally block still runs. The disposed
					// controller stays in State.
					State.CurrentCommandController.Dispose();
						

					if (configForm != null)
						configForm.Hide();
				}
				catch
				{
					
				}
			}
			finally
			{
				Trace.WriteLine(AppTextsCalrevel.DISCONNECTED , "I");
				SetNoConnectionState();

                if (searchUsbPortsOnDisconnect)
                {
                    DetectSelectUsbPort();
                    // Cleared after use, so a requested port scan happens once.
                    searchUsbPortsOnDisconnect = false;
                }
			}
			
		}

		private void CommandController_DownloadedPercent(object sender, ZalraNo.Connection.PercentEventArgs pe)
		{
			// The percentage is truncated; 42.9 shows as 42.
			Utilities.InvokeHelper.SetSmoothProgressBarValue(smoothProgressBarDownloadErase, (int)pe.PercentDouble);
		}

        private void CommandController_CommandCompleted(object sender, CommandCompletedEventArgs cea)
		{
			UpdateViewDelegate updateView = new UpdateViewDelegate(UpdateView);
			// BeginInvoke queues UpdateView on the UI thread without blocking the thread that
			// raised the event.
			BeginInvoke(updateView, new object[] { cea });
		}
		
		private void UpdateView(CommandCompletedEventArgs cea)
		{
			// Results that arrive after a disconnect has returned the GUI to INITIAL are ignored.
			if (guiMode == GuiModeType.INITIAL)
				return;

			try
			{
				if (!cea.Success)
				{
					// Bubble into connected code
					if ((cea.Exception != null) && (HelperGeneral.ExceptionIsNoCarrier(cea.Exception)))
                    {
                        Trace.WriteLine("NO CARRIER", "E");
						Disconnect();
                    }

					// Counts consecutive failures, since each success resets it to zero. The sixth
					// failure in a row (6 > 5) disconnects, and a no-carrier failure both
					// disconnects and counts.
					failedAttempts++;
					if (failedAttempts > 5)
					{
						Trace.WriteLine(AppTextsCalrevel.DISCONNECTING + "...", "I");
						Disconnect();
					}

                    // Failures of polled real-time commands and of ResetEnergy stop here silently
                    // once counted. For ResetEnergy the finally block still restores the connected
                    // state.
                    switch (cea.Method)
                    {
                        case "RealTime":
                        case "RealTimeFlickerHarmonics":
                        case "RealTimeWaveform":
                        case "ResetEnergy":
                            return;
                        default:
                            break;
                    }

					if (cea.Method == "Download")
					{
						// Reset the progress bar
						ResetProgressBar();
					}		
													

					string eMsg = "Command " + cea.Method + " failed";
					if (!string.IsNullOrEmpty(cea.Message))
						eMsg += System.Environment.NewLine + cea.Message;


					// A download the user aborted logs DOWNLOAD_ABORTED instead of an error, and
					// the flag is cleared for the next download.
					if ((cea.Method == "Download") && (abortingDownload))
					{
						Trace.WriteLine(AppTextsCalrevel.DOWNLOAD_ABORTED , "I");
						
						
						abortingDownload = false;
						
						return;

					}

					Trace.WriteLine(eMsg, "E");

				}
				else
				{
					// No fail attempts in the last command
					failedAttempts = 0;

					switch (cea.Method)
					{
						// These succeed silently; the finally block still restores the connected
						// state.
						case "SetSystemInfo":
						case "WriteConfig":
							return;





						case "RealTime":
							// Polled data is dropped while UpdateRealTime is off, which the
							// pictureBox1 toggle controls.
							if (State.CurrentCommandController.UpdateRealTime)
							{
								RealTimeData rtd = Parser.ParseRealTimeData((byte[])cea.Attachment, false);						
								UpdateRealTimeData(rtd);
								// Active and reactive power are stored with the local time the
								// result was handled, not when it was measured.
								TrendGraphs.StoreValues(DateTime.Now, rtd.PowActive, rtd.PowReactive);
							}
							break;

						case "RealTimeFlickerHarmonics":
							if (State.CurrentCommandController.UpdateRealTime)
							{
								// cea.Info must hold a string[]; any other type throws
								// InvalidCastException, which the catch below reports.
								RealTimeFlickerHarmonics rtFlk = Parser.ParseRealTimeFlickerHarmonics((byte[])cea.Attachment, (string[])cea.Info);
								UpdateFlickerThd(rtFlk);
								DrawHarmonics(rtFlk);
							}
							break;

						case "RealTimeWaveform":
							if (State.CurrentCommandController.UpdateRealTime)
							{
								RealTimeWaveform rtWfm = Parser.ParseRealTimeWaveform((byte[])cea.Attachment, (string[])cea.Info);
                                
								DrawOscilloscope(rtWfm);
							}
							break;					

						case "Download":
							ResetProgressBar();
							Trace.WriteLine(AppTextsCalrevel.DOWNLOAD_COMPLETE, "I");

							
							// The downloaded file opens in its shell-associated application
							// through the "open" verb; a failure is wrapped in
							// OPEN_FILE_CALREVEL_VIEWER_FAILED.
							if (openFileOnCompleteDownload)
							{
								try
								{
									ProcessStartInfo pStartInfo = new ProcessStartInfo();
									pStartInfo.FileName = filePathDownload;
									pStartInfo.WindowStyle = ProcessWindowStyle.Normal;
									pStartInfo.UseShellExecute = true;
									pStartInfo.Verb = "open";
									
									Process p = Process.Start(pStartInfo);
								}
								catch (Exception ex)
								{
									HandleException(new Exception(AppTexts_SC.OPEN_FILE_CALREVEL_VIEWER_FAILED, ex));
								}
							}


							
							break;

						case "EraseAllData" :
						case "EraseEventData":
							Trace.WriteLine(AppTextsCalrevel.ERASE_COMPLETE, "I");
                            break;
            
						case "Synchronize":
							Trace.WriteLine(AppTextsCalrevel.SYNCH_TIME_COMPLETE, "I");
							break;

						case "ReadConfig":
							// A later ReadConfig replaces State.CurrentConfiguration and refreshes
							// the view, as Connect does.
							State.CurrentConfiguration = Parser.ParseParameters((byte[])cea.Attachment);
							UpdateViewConfiguration();
							OnConfigRead(new EventArgs());
							break;

						case "GetSystemInfo":
							State.CurrentSystemInfo = Parser.ParseSystemInfo((byte[])cea.Attachment);
							OnSysInfoRead(new EventArgs());
							break;							

						default:							
							// Any method not listed is only logged, e.g. "Reboot succeeded".
							Trace.WriteLine(cea.Method + " succeeded", "I");
							break;

					}
				}
			}
			catch (Exception ex)
			{
				// Parse or UI errors are wrapped with the method name so the report shows which
				// command failed.
				HandleException(new Exception("Parsing/handling command " + cea.Method + " failed", ex));
			}
			finally
			{
				// Restore the connection state after commands that are not real-time updates

                if ((cea.Method != "RealTime") && (cea.Method != "RealTimeFlickerHarmonics") && (cea.Method != "RealTimeWaveform"))
                {
                    // Only non-real-time commands restore the connected state, and only from the
                    // busy modes listed, so a real-time poll never ends a download or abort state.
                    if ((guiMode == GuiModeType.DISABLE_ACTIONS) || (guiMode == GuiModeType.ENABLE_ABORT_CONNECTION) || (guiMode == GuiModeType.ENABLE_ABORT_DOWNLOAD))
                        SetConnectionState();
                }				
			}
		}
        
	
		/// <summary>
		/// Each value is formatted with "N" using nfi, so digits, separators and decimals follow
		/// that format info.
		/// </summary>
		private void UpdateFlickerThd(RealTimeFlickerHarmonics rtFlH)
		{
			//flickers

			txtIflU1.Text = rtFlH.Ifl_U1.ToString("N", nfi);
			txtIflU2.Text = rtFlH.Ifl_U2.ToString("N", nfi);
			txtIflU3.Text = rtFlH.Ifl_U3.ToString("N", nfi);

			txtPstU1.Text = rtFlH.Pst_U1.ToString("N", nfi);
			txtPstU2.Text = rtFlH.Pst_U2.ToString("N", nfi);
			txtPstU3.Text = rtFlH.Pst_U3.ToString("N", nfi);
			
			txtPltU1.Text = rtFlH.Plt_U1.ToString("N", nfi);
			txtPltU2.Text = rtFlH.Plt_U2.ToString("N", nfi);
			txtPltU3.Text = rtFlH.Plt_U3.ToString("N", nfi);

			txtThdU1.Text = rtFlH.THD_U1.ToString("N", nfi);
			txtThdU2.Text = rtFlH.THD_U2.ToString("N", nfi);
			txtThdU3.Text = rtFlH.THD_U3.ToString("N", nfi);
			txtThdU4.Text = rtFlH.THD_U4.ToString("N", nfi);

			txtThdI1.Text = rtFlH.THD_I1.ToString("N", nfi);
			txtThdI2.Text = rtFlH.THD_I2.ToString("N", nfi);
			txtThdI3.Text = rtFlH.THD_I3.ToString("N", nfi);
			txtThdI4.Text = rtFlH.THD_I4.ToString("N", nfi);					
		}

        private void EnableDisableByConfigModelVersions()
        {
            try
            {
               // For other protocols the energy fields keep their current visibility.
               if (State.CurrentCommandController.ConnectedMeter.Protocol == MeterInfoModel.ProtocolType.PQ200)
               {


                  int[] versions = Parser.VersionStringToIntArray(State.CurrentVersions.VersionDSP);

                  bool visible = false;
                  if (versions[0] > 0)
                  {
                      visible = true;
                  }
                  else if (versions[1] > 1)
                  {
                      visible = true;
                  }
                  else if (versions[1] == 1)
                  {
                      if (versions[2] > 1)
                      {
                          visible = true;
                      }
                      else if ((versions[2] == 1) && (versions[3] > 2))
                      {
                          visible = true;
                      }                        
                  }

                  // kVA, kVAr and kW exist only in DSP firmware version 0.1.1.3 or greater
                  ZalraNo.Utils.InvokeHelper.SetVisibleValue(lbl_kVArh, visible);
                  ZalraNo.Utils.InvokeHelper.SetVisibleValue(lbl_kVAh, visible);
                  ZalraNo.Utils.InvokeHelper.SetVisibleValue(lbl_kWh, visible);
                  ZalraNo.Utils.InvokeHelper.SetVisibleValue(lblEnergy, visible);
                  ZalraNo.Utils.InvokeHelper.SetVisibleValue(txtEAct, visible);
                  ZalraNo.Utils.InvokeHelper.SetVisibleValue(txtEApp, visible);
                  ZalraNo.Utils.InvokeHelper.SetVisibleValue(txtERe, visible);

              }
              
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }			
        }



		




		#endregion

		#region Invocation

		/// <summary>
		/// Static, so other forms can subscribe without a reference to Main; both events are raised
		/// with a null sender.
		/// </summary>
		public static event System.EventHandler ConfigRead;
		public static event System.EventHandler SysInfoRead;
		
		protected static void OnConfigRead(EventArgs ea)
		{
			if (ConfigRead != null)
				ConfigRead(null, ea);
		}

		protected static void OnSysInfoRead(EventArgs ea)
		{
			if (SysInfoRead != null)
				SysInfoRead(null, ea);
		}



		#endregion

		#region User interface
		
		
		#region Code from invokeguicommand winform


		/// <summary>
		/// Called off the UI thread, it reposts itself with BeginInvoke and returns, and the queued
		/// call does the update. The report norm text changes only when MeterName is non-null.
		/// </summary>
		private void UpdateViewConfiguration()
		{

			try
			{
				
				if (this.InvokeRequired)
					this.BeginInvoke(new NoArgsDelegate(UpdateViewConfiguration));
				else
				{
					if (State.CurrentConfiguration.MeterName != null)
					{
						lblMeterName.Text = State.CurrentConfiguration.MeterName;
						textBoxReportNorm.Text = State.CurrentConfiguration.ReportNormName;
					}
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.ToString());
			}	
		}
		
		private void UpdateViewVersionsSC()
		{
            this.aboutForm.UpdateView();
        }
		
		

		
		/// <summary>
		/// Blocks the UI thread for about one second (20 × 50 ms) while still pumping messages,
		/// then sets the bar to zero.
		/// </summary>
		private void ResetProgressBar()
		{
			// Wait for the command controller to hand control back / process other events
			for (int i = 0; i < 20; i++)
			{
				Application.DoEvents();
				Thread.Sleep(50);
			}
			
			// reset progress bar			
			Utilities.InvokeHelper.SetSmoothProgressBarValue(smoothProgressBarDownloadErase, 0);
           
		}
		#endregion

        #endregion

		private void label4_Click(object sender, System.EventArgs e)
		{
		
		}





		private void Main_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// Ctrl+Shift+F12 shows the speed selector, the reboot button and the firmware update
			// menu item and sets PQ_INCLUDED; nothing in this code hides them again.
			if (e.Shift && e.Control && (e.KeyCode == Keys.F12))
			{
				labelSpeed.Visible = cbSpeed.Visible = true;
				PQ_INCLUDED = true;
				btnReboot.Visible = true;
				updateFirmwareToolStripMenuItem.Visible = true;
			}
		}

		/// <summary>
		/// The controller dispose and the watcher stop each sit in their own try, so a failure in
		/// one does not skip the other, and base.OnClosing always runs.
		/// </summary>
		protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
		{

			try
			{
				if (State.CurrentCommandController != null)
					State.CurrentCommandController.Dispose();
			}
			catch
			{
			}

            try
            {
                managementWatcher.Stop();
            }
			catch
			{
			}
			
			base.OnClosing(e);
		}

        private void buttonRefreshUsb_Click(object sender, EventArgs e)
        {
            DetectSelectUsbPort();
        }

        private void linkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            System.Diagnostics.Process process1 = new System.Diagnostics.Process();
            // Launches the Windows device management console.
            process1.StartInfo.FileName = "devmgmt.msc";
            process1.Start();
        }

        private void latestLogToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                // Opens the folder that holds the log, not the log file itself.
                string path = System.IO.Path.GetDirectoryName(Logger.LogFilePath);
                


                Miscellaneous.StartDefaultProcess(path);
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        private void programSettingsMenuItem_Click(object sender, EventArgs e)
        {
            OpenProgramSettings();
        }

        /// <summary>
        /// A single instance is created on first use and reused by later calls.
        /// </summary>
        private void OpenProgramSettings()
        {
            if (programSettingsForm == null)
            {
                programSettingsForm = new ProgramSettings();
            }
            programSettingsForm.Hide();
            programSettingsForm.Show();
        }

        private void pictureBox1_Click(object sender, EventArgs e)
        {
            // The click pauses or resumes live updates only while connected and not busy; the
            // indicator is refreshed either way.
            if ((guiMode != GuiModeType.INITIAL) && (guiMode != GuiModeType.DISABLE_ACTIONS))
            {
                try
                {
                    if (State.CurrentCommandController != null)
                        State.CurrentCommandController.UpdateRealTime = !State.CurrentCommandController.UpdateRealTime;

                    SetRealtimeIndicator();
                }
                catch
                {
                }
            }
        }

        private void SetRealtimeIndicator()
        {

            try
            {
                // Index 2 with the play image is used when no live controller exists or actions
                // are disabled. Otherwise the index is 3 with the pause image while updating, and
                // 1 with the play image when paused.
                int stateIndex = 2;
                Image img = Properties.Resources.control_play;
                if ((guiMode == GuiModeType.DISABLE_ACTIONS) || (guiMode == GuiModeType.INITIAL) || (State.CurrentCommandController == null))
                {
                    stateIndex = 2;
                    img = Properties.Resources.control_play;
                }
                else
                {
                    stateIndex = (State.CurrentCommandController.UpdateRealTime) ? 3 : 1;
                    img = (State.CurrentCommandController.UpdateRealTime) ? Properties.Resources.control_pause : Properties.Resources.control_play;
                }

                ((IStateIndicator)stateIndicatorComponent1).StateIndex = ((IStateIndicator)stateIndicatorComponent2).StateIndex = stateIndex;
                pictureBox1.Image = pictureBox2.Image = img;
            }
            catch
            {
            }
        }

        private void btnReboot_Click(object sender, EventArgs e)
        {
            try
            {
                // Needs a current controller; a null one throws, and HandleException reports it.
                State.CurrentCommandController.RunCommand("Reboot");
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        private void btnTest_Click(object sender, EventArgs e)
        {
            RunAutoUpdateUsbIfNecessary();
        }

        private void RunAutoUpdateUsbIfNecessary()
        {
            try
            {

                // Bounds for the USB AVR version check below; the prompt appears only when the
                // version passes the check against the first and fails it against the second.
                int[] verPQ200 = new int[4] { 0, 2, 4, 67 };
                int[] verPQ200_82 = new int[4] { 0, 2, 4, 82 };

                // Only a USB unit has its system info read; the other connections have none.
                int[] versions = State.USB ? Parser.VersionStringToIntArray(State.CurrentSystemInfo.AvrVersion) : null;

                if (State.USB && CommandsUtil.IsVersionHigherOrEqualTo(versions, verPQ200) && !CommandsUtil.IsVersionHigherOrEqualTo(versions, verPQ200_82))
                {
                    DialogResult dr = XtraMessageBox.Show(AppTexts_SC.M_AVR_UPGRADE, AppTextsCalrevel.UPDATING_FIRMWARE, MessageBoxButtons.OKCancel);
                    if (dr == DialogResult.OK)
                    {
                        // Disconnects first and disables the whole form before the update script
                        // runs.
                        Disconnect();
                        ZalraNo.Utils.InvokeHelper.SetEnabledValue(this, false);

                        // script.mps is read from the startup folder, the same folder the
                        // script's own files are taken from.
                        using (StreamReader sr = new StreamReader(Path.Combine(Application.StartupPath, "script.mps")))
                        {
                            RunCommandString(sr.ReadToEnd());
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        private void RunCommandString(string str)
        {
            // A call made while a script is executing is ignored rather than queued.
            if (!scripting.CurrentlyExecuting)
            {
                // Cleared so that only this script's lines are run.
                allScriptLinesInAllFiles.Clear();

                AddScriptToArrayList(str);

                // The script's file references resolve from the startup folder.
                scripting.FilesFolder = Application.StartupPath;
                scripting.SetCommands(allScriptLinesInAllFiles);
                scripting.ExecuteCommands();
            }
        }


        private void AddScriptToArrayList(string text)
        {
            try
            {                
                text = "EXIT_ON_FAIL:TRUE\r\n" + text;
                using (StringReader reader = new StringReader(text))
                {
                    try
                    {
                        string line;
                        int lineCount = 0;
                        while ((line = reader.ReadLine()) != null)
                        {
                            lineCount++;
                            // Lines of zero or one character are skipped but still counted, so
                            // Line numbers match the text's line positions.
                            if (line.Length > 1)
                            {
                                ScriptCommand sc = new ScriptCommand();
                                sc.Line = lineCount;
                                sc.LineText = line;
                                sc.TabIndex = this.TabIndex;
                                allScriptLinesInAllFiles.Add(sc);
                            }
                        }
                    }

                    catch (Exception ex)
                    {
                        MessageBox.Show("Cannot read line from script!\n" + ex.ToString());
                    }
                }
            }
            catch (Exception)
            {
                
                
            }
           
        }

	}
}
