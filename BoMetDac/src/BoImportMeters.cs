/*
 * Moves meter and measurement point assignments in and out of spreadsheet and XML files, and moves
 * older meter-only data over to measurement points. Export builds a header row plus one row per
 * entry and hands it to BoExcel; the spreadsheet import maps each later row's cells by their
 * header into a fresh LocationMeterInfo, then rejects repeated serials or point names. The XML
 * import walks MetersLocations node by node, filling the current entry as child elements arrive
 * and setting its connection type when an element closes. The two migration methods read existing
 * meters, configurations and jobs and write new locations and location jobs back through the data
 * layer.
 */
using System;
using System.Collections.Generic;

using ClosedXML.Excel;
using DomainEntities;
using static ZalraNo.Model.MeterInfoModel;
using DaMetDac;
using System.Xml;
using BoMetDac;

namespace BoMetDac
{
    public static class BoImportMeters
    {
        /// <summary>
        /// Writes one row per entry under a header row, in the columns ImportMetersMPointsXlsx
        /// reads, so the file can be imported again.
        /// </summary>
        public static void ExportMetersMPointsXlsx(List<LocationMeterInfo> locMeters, string fileName)
        {
            XLWorkbook wb = BoExcel.CreateWorkBook();
            IXLWorksheet sheet = BoExcel.CreateWorkSheet(wb, "MetersLocations");
            BoExcel.WriteFirstRows(sheet, GetValueRows(locMeters));
            BoExcel.SaveXlsxFile(fileName, wb);
        }

        private static List<object[]> GetValueRows(List<LocationMeterInfo> locMeters) {
            List<object[]> allRows = new List<object[]>();
            // The first row lists the column names in the order the spreadsheet import expects,
            // with SerialNumber first so the file passes its column 0 check.
            allRows.Add(new object[] { "SerialNumber", "IpAddress", "IpPort", "ComPort", "BaudRate", "ModemPhoneNumber",
                "MeasurementPointUniqueName", "NominalVoltage", "InstallTime", "MeasurementPointInfoCode" });
            foreach (LocationMeterInfo lmi in locMeters) {
                // Each entry is read through lmi.Meter.Meter, so entries need a meter; only the
                // location is checked for null.
                Device d = lmi.Meter.Meter;
                LocationNode loc = lmi.Location;
                // Null strings become empty cells, a port of zero or less (the importers leave -1
                // when no port is given) is written empty, and a missing location or a NaN nominal
                // voltage gives empty cells. The (object) casts give each conditional's two
                // branches one type, so a number and an empty string can share a column.
                allRows.Add(new object[] { d.SerialNumber ?? "", d.IpAddress ?? "", d.IpPort > 0 ? (object)d.IpPort : "",
                    d.ComPort ?? "", d.Speed ?? "", d.PhoneNumber ?? "",
                    loc == null ? "" : loc.Name ?? "",
                    loc == null || double.IsNaN(loc.Unom) ? "" : (object)loc.Unom,
                    lmi.DeviceInstallTime,
                    loc == null ? "" : loc.InfoCode ?? "" });
            }
            return allRows;
        }

        public static List<LocationMeterInfo> ImportMetersMPointsXlsx(string fileName) {
            // Returns one entry per row after the header. A sheet with only a header, or no rows,
            // yields an empty list. Any bad row or repeated value ends the import with an
            // exception, so callers get either the complete list or nothing.
            List<LocationMeterInfo> meterInfo = new List<LocationMeterInfo>();

            try {
                List<object[]> allRows = BoExcel.ReadValues(fileName);
                if (allRows.Count > 1) {
                    //First row is header (required)
                    object[] header = allRows[0];
                    for (int i = 1; i < allRows.Count; i++) {
                        meterInfo.Add(GetLocMeterInfo(allRows[i], header));
                    }
                }

                // Every pair is compared both ways, so n entries take n*(n-1) comparisons. The
                // first repeated serial, or repeated point name among entries that have a
                // location, stops the import.
                foreach (LocationMeterInfo locMeter1 in meterInfo) {
                    foreach (LocationMeterInfo locMeter2 in meterInfo) {
                        if (locMeter1 != locMeter2) {
                            if (locMeter1.Meter.MeterSerial.Equals(locMeter2.Meter.MeterSerial)) {
                                throw new Exception("Serial " + locMeter1.Meter.MeterSerial + " appears twice");
                            }
                            // A row without a measuring point name column leaves Location null,
                            // and such rows are not compared by name.
                            if (locMeter1.Location != null && locMeter2.Location != null &&
                                locMeter1.Location.Name.Equals(locMeter2.Location.Name))
                            {
                                throw new Exception("Location name " + locMeter1.Location.Name + " appears twice");
                            }
                        }
                    }
                }
            }
            catch {
                throw;
            }

            return meterInfo;
        }

        private static LocationMeterInfo GetLocMeterInfo(object[] dataRow, object[] header) {
            // Each row starts with no meter, no location and the default install time. Cells are
            // applied left to right, so a column can only change what earlier columns in the row
            // have created.
            LocationMeterInfo locMeter = new LocationMeterInfo(null, defaultInstallTime, null);

            for (int i = 0; i < dataRow.Length; i++) {
                string type = (string)header[i];
                // Header text loses its spaces and is lowercased, so "Serial Number" and
                // "SERIALNUMBER" both become "serialnumber". Serial and point name columns match
                // by prefix, all others exactly, and unknown headers are ignored.
                type = type.Replace(" ", "").ToLower().Trim();
                object val = dataRow[i];
                string stringVal = val.ToString();

                // Requiring the serial in column 0 makes sure locMeter.Meter exists before any
                // device column writes to it.
                if (i == 0 && !type.StartsWith("serial")) {
                    throw new Exception("First column needs to be SerialNumber");
                }

                if (type.StartsWith("serial")) {
                    // Nine-digit serials starting with 508 get a leading zero, e.g. 508123456
                    // becomes 0508123456. The result must then be exactly ten characters and parse
                    // as an int, so a ten-digit value above 2147483647 is rejected too.
                    if (!String.IsNullOrEmpty(stringVal) && stringVal.Length == 9 && stringVal.StartsWith("508")) {
                        stringVal = "0" + stringVal;
                    }
                    int serial = 0;
                    bool serialSuccess = Int32.TryParse(stringVal, out serial); //Check that serial number is int

                    if (stringVal == null || stringVal.Length != 10 || !serialSuccess) {
                        throw new Exception("Invalid serial number: " + stringVal);
                    }
                    Device metDevice = Device.UserCreate();
                    metDevice.SerialNumber = stringVal;
                    // Device text fields start empty and the port at -1, so cells left empty or
                    // unparsable keep these values rather than null.
                    metDevice.ComPort = metDevice.IpAddress = metDevice.PhoneNumber = metDevice.Speed = "";
                    metDevice.IpPort = -1;
                    locMeter.Meter = new MeterWithData(metDevice);
                    // Serials beginning with 1058 select DNP3; all others keep the protocol
                    // Device.UserCreate set.
                    if (stringVal.StartsWith("1058")) {
                        locMeter.Meter.Meter.Protocol = ProtocolType.DNP3;
                    }
                }
                else if (type.Equals("ipaddress")) {
                    if (!String.IsNullOrEmpty(stringVal)) { 
                        locMeter.Meter.Meter.IpAddress = stringVal;
                    }
                }
                else if (type.Equals("ipport")) {
                    int ipPort = 0;
                    // A port cell that does not parse as an int leaves the -1 set by the serial
                    // column.
                    if (Int32.TryParse(stringVal, out ipPort)) {
                        locMeter.Meter.Meter.IpPort = ipPort;
                    }
                }
                else if (type.Equals("comport")) {
                    locMeter.Meter.Meter.ComPort = stringVal;
                }
                else if (type.Equals("baudrate")) {
                    locMeter.Meter.Meter.Speed = stringVal;
                }
                else if (type.Equals("modemphonenumber")) {
                    long phoneNo = -1;
                    // Only text that parses as a long is taken, and a leading zero is added when
                    // missing, e.g. 401234567 is stored as 0401234567; anything else leaves the
                    // phone number empty.
                    if (Int64.TryParse(stringVal, out phoneNo)) {
                        if (!stringVal.StartsWith("0")) {
                            stringVal = "0" + stringVal;
                        }
                        locMeter.Meter.Meter.PhoneNumber = stringVal;
                    } 
                }
                else if (type.StartsWith("measurementpointuniquename")) {
                    // Creates the location; the voltage and info code columns only take effect
                    // when this column comes before them in the row.
                    locMeter.Location = LocationNode.UserCreate(stringVal);
                }
                else if (type.Equals("nominalvoltage")) {
                    // Only a cell the reader returned as a double is used; text in this column is
                    // ignored, not parsed.
                    if (val.GetType().Equals(typeof(double)) && (locMeter.Location != null)) {
                        locMeter.Location.Unom = (double)val;
                    }
                }
                else if (type.Equals("installtime")) {
                    // Only a cell read as a DateTime replaces the default install time.
                    if (val.GetType().Equals(typeof(DateTime))) {
                        locMeter.DeviceInstallTime = (DateTime)val;
                    }
                }
                else if (type.Equals("measurementpointinfocode")) {
                    if (locMeter.Location != null) {
                        locMeter.Location.InfoCode = stringVal;
                    }
                }
            }

            return locMeter;
        }

        /**
         * XML import support. Must go to measurement point part of code, but while 
         * the measurement point is not available, the part gets stored in the 
         * meter object
         */
        public static List<LocationMeterInfo> ImportMetersMPointsXml(System.IO.Stream inputStream) {
            // Returns one entry per MeterLocation element, in document order. An invalid serial or
            // voltage, or an install time or info code that comes before a point name, ends the
            // import with an exception and discards the entries read so far.
            List<LocationMeterInfo> mwdList = new List<LocationMeterInfo>();
            try {
                System.Xml.XmlReaderSettings settings = new XmlReaderSettings();
                XmlReader xmlReader = XmlReader.Create(inputStream, settings);
                // This placeholder is never added to the result; only entries created at a
                // MeterLocation start tag are returned.
                LocationMeterInfo currentMeterLoc = new LocationMeterInfo(null, DateTime.MinValue, null);

                // First element is MetersLocations
                xmlReader.ReadStartElement("MetersLocations");

                bool end = false;
                // ReadStartElement and the element reads below leave the reader on the next node.
                bool onNextNode = true;
                // Read is called only when the previous step has not already moved the reader, and
                // the loop stops once Read finds no more nodes.
                while (!end && (onNextNode || xmlReader.Read())) { //Checks if there are content to be read
                    onNextNode = false;
                    // A MeterLocation start tag begins a fresh entry with the default install
                    // time; the child elements that follow fill it until the next MeterLocation.
                    if (xmlReader.IsStartElement("MeterLocation")) {
                        currentMeterLoc = new LocationMeterInfo(null, defaultInstallTime, null);
                        mwdList.Add(currentMeterLoc);
                    }
                    else if (xmlReader.NodeType == XmlNodeType.EndElement) {
                        // Any end tag recomputes the connection type from the fields read so far:
                        // TCP_SOCKET by default, SERIAL when there is a COM port but no IP
                        // address, and MODEM when such an entry also has a phone number. For
                        // example, a ComPort and a ModemPhoneNumber without an IpAddress give
                        // MODEM.
                        currentMeterLoc.Meter.Meter.ConnectionType = "TCP_SOCKET";
                        if (String.IsNullOrEmpty(currentMeterLoc.Meter.Meter.IpAddress) &&
                            !String.IsNullOrEmpty(currentMeterLoc.Meter.Meter.ComPort)) {
                            currentMeterLoc.Meter.Meter.ConnectionType = "SERIAL";
                            if (!String.IsNullOrEmpty(currentMeterLoc.Meter.Meter.PhoneNumber)) {
                                currentMeterLoc.Meter.Meter.ConnectionType = "MODEM";
                            }
                        }
                        if (currentMeterLoc.Meter.Meter.SerialNumber.StartsWith("1058")) {
                            currentMeterLoc.Meter.Meter.Protocol = ProtocolType.DNP3;
                        }
                    }
                    else {
                        // Every other node is treated as a field element and consumed with
                        // ReadElementString, which leaves the reader on the following node, so the
                        // flag skips the next Read. The continue statements below rely on this as
                        // well: they drop an empty value without losing the node after it.
                        onNextNode = true;
                        // This creates the entry's meter, so SerialNumber must come before the
                        // other device fields inside each MeterLocation. Unlike the spreadsheet
                        // import, DNP3 is chosen only when an element closes.
                        if (xmlReader.Name.ToString().Equals("SerialNumber")) {
                            string serNo = ReadTrimElement(xmlReader);
                            if (!String.IsNullOrEmpty(serNo) && serNo.Length == 9 && serNo.StartsWith("508")) {
                                serNo = "0" + serNo; // 9 character serial numbers did not include first 0 earlier
                            }
                            int serial = 0;
                            bool serialSuccess = Int32.TryParse(serNo, out serial); //Check that serial number is int
                            if (serNo == null || serNo.Length != 10 || !serialSuccess) {
                                throw new Exception("Invalid serial number: " + serNo);
                            }
                            Device metDevice = Device.UserCreate();
                            metDevice.SerialNumber = serNo;
                            metDevice.ComPort = metDevice.IpAddress = metDevice.PhoneNumber = metDevice.Speed = "";
                            metDevice.IpPort = -1;
                            currentMeterLoc.Meter = new MeterWithData(metDevice);
                        }
                        else if (xmlReader.Name.Equals("IpAddress")) {
                            string ipAddress = ReadTrimElement(xmlReader);
                            if (String.IsNullOrEmpty(ipAddress)) {
                                continue;
                            }
                            currentMeterLoc.Meter.Meter.IpAddress = ipAddress;
                        }
                        else if (xmlReader.Name.Equals("IpPort")) {
                            string ipPortS = ReadTrimElement(xmlReader);
                            int ipPort = 0;
                            if (!Int32.TryParse(ipPortS, out ipPort)) {
                                continue;
                            }
                            currentMeterLoc.Meter.Meter.IpPort = ipPort;
                        }
                        else if (xmlReader.Name.Equals("ComPort")) {
                            string comPort = ReadTrimElement(xmlReader);
                            if (String.IsNullOrEmpty(comPort)) {
                                continue;
                            }
                            currentMeterLoc.Meter.Meter.ComPort = comPort;
                        }
                        else if (xmlReader.Name.Equals("BaudRate")) {
                            string speed = ReadTrimElement(xmlReader);
                            if (String.IsNullOrEmpty(speed)) {
                                continue;
                            }
                            currentMeterLoc.Meter.Meter.Speed = speed;
                        }
                        else if (xmlReader.Name.Equals("ModemPhoneNumber")) {
                            string phone = ReadTrimElement(xmlReader);
                            if (String.IsNullOrEmpty(phone)) {
                                continue;
                            }
                            // The phone number is stored as given, without the leading zero the
                            // spreadsheet import adds.
                            currentMeterLoc.Meter.Meter.PhoneNumber = phone;
                        }
                        else if (xmlReader.Name.Equals("MeasurementPointUniqueName")) {
                            string mpName = ReadTrimElement(xmlReader);
                            if (String.IsNullOrEmpty(mpName)) {
                                continue;
                            }
                            currentMeterLoc.Location = LocationNode.UserCreate(mpName);
                        }
                        else if (xmlReader.Name.Equals("NominalVoltage")) {
                            string nomV = ReadTrimElement(xmlReader);
                            if (String.IsNullOrEmpty(nomV)) {
                                continue;
                            }
                            double nominalVoltage = 0; 
                            // Unlike the spreadsheet import, a voltage that is not a number is an
                            // error, while a voltage given before any point name is silently
                            // dropped.
                            if (!double.TryParse(nomV, out nominalVoltage)) {
                                throw new Exception("Invalid nominal voltage: " + nomV);
                            }
                            if (currentMeterLoc.Location != null) {
                                currentMeterLoc.Location.Unom = nominalVoltage;
                            }
                        }
                        else if (xmlReader.Name.Equals("InstallTime")) {
                            string instTString = ReadTrimElement(xmlReader);
                            if (String.IsNullOrEmpty(instTString)) {
                                continue;
                            }
                            // Install time and info code both need a point name earlier in the
                            // same MeterLocation; without one the import fails.
                            if (currentMeterLoc.Location == null) {
                                throw new Exception("A measurement point is required in order to set install time.");
                            }
                            // DateTime.Parse uses the current culture and throws on text it cannot
                            // read, which ends the import.
                            currentMeterLoc.DeviceInstallTime = DateTime.Parse(instTString);
                        }
                        else if (xmlReader.Name.Equals("MeasurementPointInfoCode")) {
                            string infoCode = ReadTrimElement(xmlReader);
                            if (String.IsNullOrEmpty(infoCode)) {
                                continue;
                            }
                            if (currentMeterLoc.Location == null) {
                                throw new Exception("A measurement point is required in order to set measurement point info code.");
                            }
                            currentMeterLoc.Location.InfoCode = infoCode;
                        }
                        else {
                            // Elements with other names are read and discarded, so the reader
                            // moves past them.
                            string str = xmlReader.ReadElementString();
                        }
                    }
                }
            }
            catch {
                throw;
            }
            return mwdList;
        }

        private static string ReadTrimElement(XmlReader xmlReader) {
            // Returns the element's text without surrounding whitespace and leaves the reader past
            // the element's end tag.
            return xmlReader.ReadElementString().Trim();
        }
        
        /**
         * Method to migrate meters to measurement points for the first time.
         */
        public static void MigrateMetersToMPoints(MwdList meters) {
            // Latest configurations are fetched once, keyed by device id, and used to seed each
            // new point's nominal voltage.
            Dictionary<int, ConfigSavePoint> latestConfigurations = BoConfiguration.GetLatest();
            LocationTreeList mPoints = new LocationTreeList();
            foreach (MeterWithData mwd in meters) {
                // Each meter gets its own new measurement point named after the meter. When a
                // meter has no stored configuration, or its configuration has no nominal voltage,
                // Unom stays as LocationNode.UserCreate set it.
                LocationNode newLoc = LocationNode.UserCreate(mwd.Meter.Name);
                if (latestConfigurations.ContainsKey(mwd.DeviceId)) {
                    if (latestConfigurations[mwd.DeviceId].Configuration.NominalVoltage != null) {
                        newLoc.Unom = (double) latestConfigurations[mwd.DeviceId].Configuration.NominalVoltage;
                    }
                }
                mPoints.Add(newLoc);
                // Every meter is installed at the same fixed time.
                BoLocMeterHistory.InstallMeter(newLoc, mwd, new DateTime(2005, 1, 1));
            }
            // Nothing is written until every meter has been processed; the points and meters are
            // then saved in one call.
            BoLocMwd.UpdateLocationsAndMeters(mPoints, meters); // Update data in database
        }

        public static List<Job> GetMeterJobs() {
            return DaJob.GetAllMeterJobs();
        }

        public static void MigrateMeterJobsToMPointJobs() {
            MwdList meters = BoLocMwd.GetMeters();
            LocationTreeList tree = BoLocMwd.GetLocationTree(meters);
            List<Job> oldMeterJobs = DaJob.GetAllMeterJobs();
            List<Job> newMeterJobs = new List<Job>();
            MeterWithData mwd;
            foreach (Job oldJob in oldMeterJobs) {
                // The old job's device is looked up among all meters, and the job is copied once
                // for each location whose current meter is that device. A device that is no
                // location's current meter gets no new job.
                mwd = meters.GetByDeviceId(oldJob.Device.Id);

                foreach (LocationNode loc in tree) {
                    if (loc.CurrentMeter != null &&
                        loc.CurrentMeter.DeviceId == mwd.DeviceId) {
                        // Only the scheduling fields below are carried over, and the new job is
                        // tied to the location.
                        Job job = new Job();
                        job.Location = loc;
                        job.EarliestEndPoint = oldJob.EarliestEndPoint;
                        job.ExtraStartTime = oldJob.ExtraStartTime;
                        job.GiveUpTime = oldJob.GiveUpTime;
                        job.Schema = oldJob.Schema;
                        job.StoreSuccessTime = oldJob.StoreSuccessTime;
                        newMeterJobs.Add(job);
                    }
                }
            }

            // All new jobs are written in one transaction. If any write throws, Commit is never
            // reached and disposing the transaction rolls it back, so none are kept.
            using (System.Data.SqlClient.SqlConnection conn = DaMetDac.MetDacDbConnection.GetConnection()) {
                using (System.Data.SqlClient.SqlTransaction tr = conn.BeginTransaction()) {
                    foreach (Job job in newMeterJobs) {
                        DaJob.UpdateOrCreate(job, conn, tr, true);
                    }
                    tr.Commit();
                }
            }
        }

        /// <summary>
        /// Install time for entries whose file gives none.
        /// </summary>
        private static DateTime defaultInstallTime = new DateTime(2000, 1, 1);
    }
}
