/*
 * Describes scheduled export jobs: each settings object holds a type, a schedule, paths and the
 * meters and locations it covers, each paired with a point to continue from and a
 * semicolon-separated info text. The list type finds the earliest start among its settings, and
 * UpdateStartTime moves a past start time forward in whole wait periods until it lies after now.
 */
using System;
using System.Collections.Generic;

namespace DomainEntities
{
	public class MetExSettingsList : List<MetExSettings>
	{
		/// <summary>
		/// Time of next job, or DateTime.MaxValue if the MetExSettingsList is empty
		/// </summary>
		public DateTime NextStart
		{
			get
			{
				// Every entry counts, disabled ones included.
				DateTime ret = DateTime.MaxValue;
				foreach (MetExSettings m in this)
				{
					if (m.StartTime < ret)
					{
						ret = m.StartTime;
					}
				}
				return ret;
			}
		}
	}

	public class MetExSettings
	{
		private MetExType type = MetExType.UNDEFINED;
		private bool enabled = true;
		private DateTime startTime = DateTime.MinValue;
		private int waitTimeInMinutes;
		private String inputPath;
		private String outputPath;
		private List<MetExMeterInfo> meters = new List<MetExMeterInfo>();
		private List<MetExLocInfo> locations = new List<MetExLocInfo>();
		private String slask = String.Empty;

		public MetExSettings.MetExType Type
		{
			get { return type; }
			set { type = value; }
		}
		/// <summary>
		/// Maps each named type to a fixed label; UNDEFINED and any other value show "?".
		/// </summary>
		public String DisplayType
		{
			get
			{
				switch (Type)
				{
					case MetExType.GS2_ENERGY:
						return "Energy export GS2";
					case MetExType.MACTOR:
						return "Mactor";
					case MetExType.GENERIS:
						return "Generis energy export";
					case MetExType.EXPORT_CALREVEL_DATA_TABLE:
						return "Export data table: general";
					case MetExType.ZALVIVO_XML_FTP:
						return "Zalvivo";
					case MetExType.PQDIF_EXPORT:
						return "PQDif export";
					case MetExType.FOL2014_PQDIF_EXPORT:
						return "FoL 2014 PQDif export";
					case MetExType.EXPORT_CALREVEL_ENERGY_TABLE:
						return "Export data table: energy";
					default:
						return "?";
				}
			}
		}
		public bool Enabled
		{
			get { return enabled; }
			set { enabled = value; }
		}
		public void UpdateStartTime()
		{
			// Only a start time in the past moves. The count is the number of whole periods
			// elapsed plus one, so the new start is the first period boundary after now; e.g.
			// start 10:00, wait 30, now 11:10: 70/30 floors to 2, plus 1 gives 3, new start 11:30.
			if (System.DateTime.Now > StartTime)
			{
				TimeSpan ts = System.DateTime.Now - StartTime;
				int nrOfExcecutions = (int)Math.Floor(ts.TotalMinutes / this.WaitTimeInMinutes) + 1;

				startTime = this.StartTime.AddMinutes(nrOfExcecutions * this.WaitTimeInMinutes);
			}
		}
		public DateTime StartTime
		{
			get { return startTime; }
			set { startTime = value; }
		}
		public int WaitTimeInMinutes
		{
			get { return waitTimeInMinutes; }
			set { waitTimeInMinutes = value; }
		}
		public String InputPath
		{
			get { return inputPath; }
			set { inputPath = value; }
		}
		public String OutputPath
		{
			get { return outputPath; }
			set { outputPath = value; }
		}
		public List<MetExMeterInfo> Meters
		{
			get { return meters; }
			set { meters = value; }
		}
		public List<MetExLocInfo> Locations
		{
			get { return locations; }
			set { locations = value; }
		}
		public String Slask
		{
			get { return slask; }
			set { slask = value; }
		}
		/// <summary>
		/// Value 5 is not used; UNDEFINED is the default type.
		/// </summary>
		public enum MetExType { GS2_ENERGY = 1, MACTOR = 2, GENERIS = 3, EXPORT_CALREVEL_DATA_TABLE = 4, ZALVIVO_XML_FTP = 6, PQDIF_EXPORT = 7, FOL2014_PQDIF_EXPORT = 8, EXPORT_CALREVEL_ENERGY_TABLE = 9, UNDEFINED = 999999, }

		public override string ToString()
		{
			return String.Format("{0} Start time: {1}", DisplayType, StartTime);
		}
	}

	public class MetExMeterInfo
	{
		private Device meter;
		public Device Meter
		{
			get
			{
				return meter;
			}

			set
			{
				meter = value;
			}
		}

		/// <summary>
		/// Stored as lastDataPoint but exposed as NextStartPoint; it holds 1 January 1980 until
		/// set.
		/// </summary>
		private DateTime lastDataPoint = new DateTime(1980, 01, 01);
		public DateTime NextStartPoint
		{
			get
			{
				return lastDataPoint;
			}
			set
			{
				lastDataPoint = value;
			}
		}

		private String info = "";
		public String Info
		{
			get
			{
				return info;
			}

			set
			{
				info = value;
			}
		}

		public String[] InfoSplit
		{
			get
			{
				// Splits on every semicolon and keeps empty parts, so "a;;b" gives three items and
				// an empty Info gives one empty item.
				return info.Split(new String[] { ";" }, StringSplitOptions.None);
			}
		}
	}

	public class MetExLocInfo
	{
		private LocationNode loc;
		public LocationNode Location
		{
			get
			{
				return loc;
			}

			set
			{
				loc = value;
			}
		}

		private DateTime lastDataPoint = new DateTime(1980, 01, 01);
		public DateTime NextStartPoint
		{
			get
			{
				return lastDataPoint;
			}
			set
			{
				lastDataPoint = value;
			}
		}

		private String info = "";
		public String Info
		{
			get
			{
				return info;
			}

			set
			{
				info = value;
			}
		}

		/// <summary>
		/// Same split rule as in MetExMeterInfo.
		/// </summary>
		public String[] InfoSplit
		{
			get
			{
				return info.Split(new String[] { ";" }, StringSplitOptions.None);
			}
		}
	}
}
