/*
 * Stores downloads built by MakeMpq and reads them back through the business and data layers. The
 * checks cover events with their waveforms, flagged ten-minute values, configuration history and
 * the latest configuration, reports, and the point and job views of the same data. Most tests
 * first create the meter for a serial and then store a download with that serial, so the stored
 * rows attach to that meter. The helpers T0, NewMeter, StorePoint, StoreJob and Scalar come from
 * the other parts of this class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BoMetDac;
using DaMetDac;
using DomainEntities;
using Xunit;
using ZalraNo.Model.Event;

namespace SuiteTests.Db
{
    public partial class DbJobTests
    {
        /// <summary>
        /// A download: an event with a two-channel waveform, a current-settings event (203) with
        /// the configuration, and two channels of ten-minute values, the third value of channel 1 flagged.
        /// </summary>
        static MPQ MakeMpq(string serial)
        {
            MPQ mpq = new MPQ();
            mpq.SerialNumbers = serial;
            // The 250 ms part lets the read-back check that event times keep sub-second precision.
            mpq.Events.Add(0, new Event { EventType = "010", Time = T0.AddHours(1).AddMilliseconds(250), F0 = 207.5, S0 = 3 });
            mpq.Events.Add(1, new Event { EventType = "203", Time = T0.AddHours(2) });
            mpq.Events.Add(2, new Event { EventType = "011", Time = T0.AddHours(3) });
            // The waveform is keyed "W1" here and again when it is attached below. The reads look
            // it up by that key.
            RecordDataModel wave = new RecordDataModel { DataType = "W1", NrOfChannels = 2, SampleRate = 12800, PreTrigTime = 20, PostTrigTime = 80 };
            LongTimeData ltd = new LongTimeData("A", 0x02, "00", "U", "V", 600, T0, 6 * 2 * 4);
            // The waveform samples are c * 100 + i, so channel 1 holds 100 to 105. The ten-minute
            // values are 230 + c + i * 0.5, so channel 1 index 3 is 231 + 1.5 = 232.5. Only
            // channel 1 index 2 is flagged.
            for (int c = 0; c < 2; c++)
            {
                ChannelDataModel w = new ChannelDataModel(), l = new ChannelDataModel();
                for (int i = 0; i < 6; i++)
                {
                    w.addValue(c * 100 + i, false);
                    l.addValue(230 + c + i * 0.5, c == 1 && i == 2);
                }
                wave.addChannelData(c.ToString(), w);
                ltd.ChannelData.Add(c, l);
            }
            // The waveform uses key 0, the same key as the first event (type 010), and reads back
            // as that event's data.
            mpq.EventData.Add(0, new RecordedEventData { { "W1", wave } });
            mpq.LongTimeData.Add(ltd);
            // The configuration is read back with the time of the 203 event, T0 plus two hours.
            mpq.Configuration["AH"] = "Station";
            return mpq;
        }

        [Fact]
        public void MpqStoredOnceAndReadBack()
        {
            MeterWithData mwd = NewMeter("0508000007");
            // The same download is stored twice with 011 ignored. Afterwards there are two events,
            // one header and two data blocks, so the second store adds nothing.
            BoMPQ.StoreMPQ(MakeMpq("0508000007"), new List<string> { "011" });
            BoMPQ.StoreMPQ(MakeMpq("0508000007"), new List<string> { "011" });

            List<Event> evs = BoEvent.GetEvents(mwd, T0, T0.AddDays(1));
            Assert.Equal(new[] { "010", "203" }, evs.Select(e => e.EventType));
            Assert.Equal(T0.AddHours(1).AddMilliseconds(250), evs[0].Time);
            Assert.Equal(207.5, evs[0].F0);
            Assert.Equal(3, evs[0].S0);
            RecordDataModel wave = BoEvent.GetRecordedEventData(evs[0].DbId)["W1"];
            Assert.Equal(12800, wave.SampleRate);
            Assert.Equal(new double[] { 100, 101, 102, 103, 104, 105 }, wave.Channels["1"].Values);

            // The ten-minute data is prepared by GetEmptyDataAndSplit before GetLongTimeData reads
            // it, the same order the other tests use.
            BoLtd.GetEmptyDataAndSplit(mwd, null, T0, T0.AddDays(1));
            LongTimeData ltd = BoLtd.GetLongTimeData(mwd, "A", T0, T0.AddDays(1)).Single();
            Assert.Equal(6, ltd.ChannelData[1].Values.Count);
            // Channel 1, index 3: 231 + 3 * 0.5 = 232.5, compared to three decimals.
            Assert.Equal(232.5, ltd.ChannelData[1].Values[3], 3);
            Assert.True(ltd.ChannelData[1].IsIndexFlagged(2));
            Assert.False(ltd.ChannelData[0].IsIndexFlagged(2));
            Assert.Equal(1L, Convert.ToInt64(Scalar("SELECT COUNT(*) FROM recordedDataHeader")));
            Assert.Equal(2L, Convert.ToInt64(Scalar("SELECT COUNT(*) FROM dataBlock")));

            ConfigSavePoint config = BoConfiguration.GetConfigurations(mwd.DeviceId, T0, T0.AddDays(1)).Single();
            Assert.Equal(T0.AddHours(2), config.ConfigTime);
            Assert.Equal("AHStation", config.ConfigString);
        }

        [Fact]
        public void JobStoreStampsTheJobAndNewMeterIsCreated()
        {
            MeterWithData mwd = NewMeter("0508000008");
            Job job = StoreJob(StorePoint("Dam", mwd).Single());
            job.StoreSuccessTime = DateTime.Now.AddHours(-1);   // an earlier run succeeded
            // The ignore list is empty here, so all three events of the download are kept.
            BoMPQ.StoreMPQ(job, MakeMpq("0508000008"), new List<string>());
            LocationTreeList tree = BoLocMwd.GetLocationTree(null);
            BoJob.GetJobs(tree);
            Job read = tree.Single().Jobs.Single();
            // Six ten-minute values starting at T0 run to T0 plus 50 minutes, which is earlier
            // than the first event at T0 plus one hour.
            Assert.Equal(T0.AddMinutes(50), read.EarliestEndPoint);   // the long-time data ends before the events
            Assert.True(BoJob.GetAllSchemas().Single().StartDate > DateTime.Now);   // next start after now
            Assert.Equal(3, BoEvent.GetEvents(mwd, T0, T0.AddDays(1)).Count);

            // No meter exists for this serial. The data layer creates the device and returns its
            // id.
            int devId = DaMPQ.StoreMPQ(MakeMpq("0508000009"), null);
            Assert.Equal("0508000009", DaDevice.Get(devId).SerialNumber);
            Assert.Equal(devId, DaDevice.Get(devId).Id);
        }

        [Fact]
        public void EventsEditedAndDeleted()
        {
            MeterWithData mwd = NewMeter("0508000010");
            LocationNode loc = StorePoint("Quay", mwd).Single();
            long id = BoEvent.StoreEvent(mwd.DeviceId, new Event { EventType = "010", Time = T0.AddHours(5) });
            // Storing an event with the same type and time returns the id of the row already
            // there, not a new row.
            Assert.Equal(id, BoEvent.StoreEvent(mwd.DeviceId, new Event { EventType = "010", Time = T0.AddHours(5) }));
            BoMPQ.StoreMPQ(MakeMpq("0508000010"), new List<string>());
            BoEvent.UpdateComment(id, "checked");
            // The list is read through the point, which has the meter from T0. It holds four
            // events: the one stored directly at T0 plus five hours and the three from MakeMpq.
            List<Event> evs = BoEvent.GetEvents(loc, T0, T0.AddDays(1));
            Assert.Equal(4, evs.Count);
            Assert.Equal("checked", evs.Single(e => e.DbId == id).Comment);

            BoEvent.DeleteEvents(evs.Select(e => e.DbId).ToList());
            Assert.Empty(BoEvent.GetEvents(mwd, T0, T0.AddDays(1)));
            // Deleting the events also removes their sample rows, so the table ends up empty.
            Assert.Equal(0L, Convert.ToInt64(Scalar("SELECT COUNT(*) FROM eventChSampleData")));
        }

        [Fact]
        public void ReportReadAsKeysAndValues()
        {
            MeterWithData mwd = NewMeter("0508000020");
            long id = BoEvent.StoreEvent(mwd.DeviceId, new Event { EventType = Event.REPORT_EVENT_TYPE, Time = T0, S0 = 7 });
            // The report header and its text are written straight into the tables with SQL, and
            // the reports are then read back.
            Scalar("INSERT eventDataHeader (evId, dataType, [dataLength], nrOfChannels, preTrigTime, postTrigTime, sampleRate) VALUES (@p0, 'RP', '0', '0', '0', '0', '0')", id);
            Scalar("INSERT eventReportData (evDataHeaderId, reportData) VALUES (@@IDENTITY, 'CT67639508|U1230')");
            Assert.Equal("CT67639508|U1230", BoReport.GetReportAsRawString(id));
            // The text is split on '|'. Each piece gives a two-character key and the rest as its
            // value, so "U1230" gives U1 = "230".
            Assert.Equal("230", BoReport.GetReportAsRawHash(id)["U1"]);
            Assert.True(BoEvent.GetEvents(mwd, T0, T0).Single().IsReport);
        }

        [Fact]
        public void LongTimeDataAtAPointAndDeleted()
        {
            MeterWithData mwd = NewMeter("0508000011");
            LocationNode loc = StorePoint("Pier", mwd).Single();
            MPQ mpq = MakeMpq("0508000011");
            // One third has no exact short form. The exact comparison further down therefore shows
            // that these values keep full double precision.
            mpq.LongTimeData[0].ChannelNumber = "01";   // 8-byte values
            mpq.LongTimeData[0].ChannelData[0].Values[5] = 1.0 / 3;
            BoMPQ.StoreMPQ(mpq, new List<string>());
            // GetEmptyDataAndSplit splits the range at the point into fractions. FillAllAvailable
            // then loads the stored data into them, after which a fraction reports FilledWithData
            // and belongs to this point.
            BoLtd.GetEmptyDataAndSplit(new List<LocationNode> { loc }, new List<string> { "A" }, T0, T0.AddDays(1));
            BoLtd.FillAllAvailable(new List<IMeasurementPoint> { loc.CurrentMeter }, new List<string> { "A" });
            LtdFractionList part = loc.CurrentMeter.GetLtdFractions("A").Single();
            Assert.True(part.FilledWithData);
            Assert.Same(loc, part.Location);
            Assert.Equal(T0.AddMinutes(50), part.Stop);
            Assert.Equal(1.0 / 3, part.ToLongTimeData().ChannelData[0].Values[5]);

            // Deleting the data over the whole day removes every recorded-data header, as the
            // count of zero shows.
            BoLtd.DeleteData(T0, T0.AddDays(1));
            Assert.Equal(0L, Convert.ToInt64(Scalar("SELECT COUNT(*) FROM recordedDataHeader")));
        }

        [Fact]
        public void MpqMadeFromStoredData()
        {
            MeterWithData mwd = NewMeter("0508000012");
            BoMPQ.StoreMPQ(MakeMpq("0508000012"), new List<string>());
            BoLtd.GetEmptyDataAndSplit(mwd, null, T0, T0.AddDays(1));
            // Only 010 is asked for, so one of the three stored events returns, and its waveform
            // has six samples per channel.
            MPQ mpq = BoMPQ.MakeMPQFromData(mwd, T0, T0.AddDays(1), new[] { "A" }, new List<string> { "010" });
            Assert.Equal("010", mpq.Events.Values.Single().EventType);
            Assert.Equal(6, mpq.EventData.Values.Single()["W1"].Channels["0"].Values.Count);
            Assert.Equal(T0, mpq.LongTimeData.Single().StartTime);
            Assert.Equal("0508000012", mpq.SerialNumbers);
        }

        [Fact]
        public void ConfigurationHistory()
        {
            MeterWithData mwd = NewMeter("0508000013");
            ParameterCollection p = new ParameterCollection();
            p["AH"] = "Old";
            DaConfiguration.StoreConfiguration(mwd.DeviceId, BoConfiguration.ParamCollectionToString(p), T0);
            // The history is loaded into the meter object first. StoreConfigurationIfNewer adds to
            // this list, which ends with two entries: the old one and the newer one.
            mwd.ConfigHistory = BoConfiguration.GetConfigurations(mwd.DeviceId, T0.AddYears(-1), T0.AddYears(1));
            p["AH"] = "New";
            BoConfiguration.StoreConfigurationIfNewer(mwd, p, T0.AddDays(1));
            BoConfiguration.StoreConfigurationIfNewer(mwd, p, T0.AddDays(-1));   // older: not stored

            Assert.Equal(2, mwd.ConfigHistory.Count);
            ConfigSavePoint latest = BoConfiguration.GetLatest()[mwd.DeviceId];
            Assert.Equal(T0.AddDays(1), latest.ConfigTime);
            Assert.Equal("New", BoConfiguration.StringToParamCollection(latest.ConfigString)["AH"]);
        }

        [Fact]
        public void FirstConfigurationOfANewMeterIsStored()
        {
            MeterWithData mwd = NewMeter("0508000014");
            ParameterCollection p = new ParameterCollection();
            p["AH"] = "First";
            // A new meter has no history loaded, yet the first configuration is stored and becomes
            // its only entry.
            BoConfiguration.StoreConfigurationIfNewer(mwd, p, T0);

            Assert.Single(mwd.ConfigHistory);
            ConfigSavePoint latest = BoConfiguration.GetLatest()[mwd.DeviceId];
            Assert.Equal(T0, latest.ConfigTime);
            Assert.Equal("First", BoConfiguration.StringToParamCollection(latest.ConfigString)["AH"]);
        }
    }
}
