/*
 * Models a location node in a tree by its own and its parent's database ids, carrying location
 * details, jobs and a history of installed meters. A static maximum id is raised by the
 * constructor and the DbId setter and handed out, plus one, to nodes made by UserCreate or
 * FixDbIdZeroHack, so new ids stay above every id seen so far in this process. The current meter
 * and the latest job are found on each read by scanning the history and job lists, and several
 * display properties build text or an image from them.
 */
using System;
using System.Collections.Generic;
using ZalraNo.Model;
using ZalraNo.Model.Event;
using ZalraNo.Parsing;

namespace DomainEntities
{
	public class LocationNode : IMeasurementPoint
	{
		public LocationNode(long nodeId)
		{
			dbId = nodeId;
			// Loaded ids raise the shared maximum so later user-created ids do not repeat them.
			maxDbId = Math.Max(maxDbId, nodeId);
		}

		private bool createdByUser = false;
		public bool CreatedByUser
		{
			get { return createdByUser; }
		}
		public static LocationNode UserCreate()
		{
			// Incremented before construction, so the constructor sees an id equal to the maximum
			// and leaves it unchanged; e.g. after ids 4 and 9 are loaded, the next two user nodes
			// get 10 and 11.
			maxDbId++;
			LocationNode ln = new LocationNode(maxDbId);
			ln.createdByUser = true;
			return ln;
		}

		public static LocationNode UserCreate(String name)
		{
			LocationNode ln = LocationNode.UserCreate();
			ln.Name = name;
			return ln;
		}

		private bool deletedByUser = false;
		public bool DeletedByUser
		{
			get { return deletedByUser; }
		}
		public static void UserDelete(LocationNode l)
		{
			l.deletedByUser = true;
		}
		/// <summary>
		/// Gives this node a fresh id above all ids seen so far and marks it as user-created.
		/// </summary>
		public void FixDbIdZeroHack()
		{
			maxDbId++;
			this.dbId = maxDbId;
			this.createdByUser = true;
		}

		private long dbId = -1;
		public long DbId
		{
			get
			{
				return dbId;
			}
			set
			{
				dbId = value;

				maxDbId = Math.Max(dbId, maxDbId);
			}
		}

		public long IdDebug
		{
			get
			{
				return dbId;
			}
		}

		public long ParentDebug
		{
			get
			{
				return dbParentId;
			}
		}

		private static Int64 maxDbId;

		private string name;
		public string Name
		{
			get
			{
				return name;
			}
			set
			{
				name = value;
			}
		}
		public string DisplayLocWithMeterInfo
		{
			get
			{
				string s = this.name;
				if (this.CurrentMeter != null)
				{
					s += " (" + this.CurrentMeter.MeterSerial + ")";
				}
				return s;
			}
		}
		private long dbParentId = -1;
		public long DbParentId
		{
			get
			{
				return dbParentId;
			}
			set
			{
				dbParentId = value;
			}
		}

		private NodeType type = NodeType.DEFAULT;
		public NodeType Type
		{
			get
			{
				return type;
			}
			set
			{
				type = value;
			}
		}
		public enum NodeType { DEFAULT = 1, EXTERNAL_ENERGY_METER = 2, EXTERNAL_ENERGY_METER_PRODUCTION = 3, NO_MEAS_POINT = 4 };
		private bool synchronizeTime = false;
		public bool SynchronizeTime
		{
			get
			{
				return synchronizeTime;
			}
			set
			{
				synchronizeTime = value;
			}
		}
		private string infoCode = "";
		public string InfoCode
		{
			get
			{
				return infoCode;
			}
			set
			{
				infoCode = value;
			}
		}
		private double mapLatititude = Double.NaN;
		public double MapLatititude
		{
			get
			{
				return mapLatititude;
			}
			set
			{
				mapLatititude = value;
			}
		}
		private double mapLongitude = Double.NaN;
		public double MapLongitude
		{
			get
			{
				return mapLongitude;
			}
			set
			{
				mapLongitude = value;
			}
		}
		/// <summary>
		/// Gets a picture of the latest job status for this location.
		/// </summary>
		public System.Drawing.Image JobSuccessImage
		{
			get
			{
				System.Drawing.Bitmap b = Resource1.success_blue;
				// Magenta pixels in the success picture become transparent.
				b.MakeTransparent(System.Drawing.Color.Magenta);
				// With no job, a blank 1x1 bitmap is returned, and a true store flag returns the
				// accept icon at once. Otherwise the cross is chosen when that flag is false
				// (blank when null), and the blue success picture replaces it when the latest
				// success is later than the latest give-up or that comparison is null.
				System.Drawing.Image i = new System.Drawing.Bitmap(1,1);
				Job lj = this.LatestJob;
				if(lj == null) return i;
				if(lj.LatestStoreSuccessAndFinished != null)
					if(lj.LatestStoreSuccessAndFinished.Value)
					{
						i = Resource1.accept;
						return i;
					}
					else
					{
						i = Resource1.cross_circle;
					}
				
					if(lj.LatestSuccessLaterThanLatestGiveUp != null)
						if(lj.LatestSuccessLaterThanLatestGiveUp.Value)
						{
							i = b;
						}
					
					if(lj.LatestSuccessLaterThanLatestGiveUp == null)
						i = b;


				return i;
			}
		}

		public string DisplayLatestJob
		{
			get
			{
               
				string status, time;
				// Blank when there is no job or no success/give-up comparison; otherwise shows the
				// schema name and the finish time, with the failed text in front and the time
				// lower-cased when the latest success is not later than the latest give-up.
				if(LatestJob == null || LatestJob.LatestSuccessLaterThanLatestGiveUp == null)
					return " ";
				status = LatestJob.LatestSuccessLaterThanLatestGiveUp.Value ? "":ZalraNo.AppTextsCalrevel.FAILED + " ";
				
				time = Parser.DateTimeToStringAdapted(LatestJob.LatestFinishedJob);
				if (status.Length > 0) time = time.ToLower();
				return LatestJob.Schema.Name + " (" + status + time + ")";
			}
			set
			{
				
			}
		}
		
		public Job LatestJob
		{
			get
			{
				Job best = null;
				foreach (Job currJob in this.Jobs)
				{
					// Keeps the job with the greatest LatestFinishedJob; on a tie the earlier job
					// in the list wins, and an empty list gives null.
					if (best == null || currJob.LatestFinishedJob > best.LatestFinishedJob)
					{
						best = currJob;
					}
				}
				return best;
			}
		}
		private List<Job> jobs = new List<Job>();
		public List<Job> Jobs
		{
			get
			{
				return jobs;
			}
			set
			{
				jobs = value;
			}
		}

		private List<LocationMeterInfo> meterHistory = new List<LocationMeterInfo>();
		public List<LocationMeterInfo> MeterHistory
		{
			get
			{
				return meterHistory;
			}
			set
			{
				meterHistory = value;
			}
		}

		public LocationMeterInfo CurrentMeterInfo
		{
			get
			{
				// Scans from the newest entry back and returns the first whose install time has
				// passed and whose uninstall time is still ahead, so overlapping entries resolve
				// to the later one in the list.
				for (int i = meterHistory.Count - 1; i >= 0; i--)
				{
					if (meterHistory[i].DeviceUninstallTime > DateTime.Now && meterHistory[i].DeviceInstallTime <= DateTime.Now)
					{
						return meterHistory[i];
					}
				}
				return null;
			}
		}

		public MeterWithData CurrentMeter
		{
			get
			{
                LocationMeterInfo lmi = this.CurrentMeterInfo;
				if (lmi != null && lmi.Meter != null)
					return lmi.Meter;
				return null;
			}
		}
		[Obsolete]
		public ParameterCollection LatestConfiguration
		{
			get
			{
				if (meterHistory.Count < 1)
				{
					return new ParameterCollection();
				}
				// Takes the last history entry whatever its install times.
				return meterHistory[meterHistory.Count - 1].Meter.Configuration;
			}
		}
		public override string ToString()
		{
			return name;
		}

		/// <summary>
		/// Gets all LtdFractions with ltdId logged by any LocationMeterInfo this.MeterHistory.
		/// </summary>
		public List<LtdFractionList> GetLtdFractions(String ltdId)
		{
			List<LtdFractionList> ret = new List<LtdFractionList>();
			List<MeterWithData> meters = new List<MeterWithData>();
			foreach (LocationMeterInfo lmi in this.MeterHistory)
			{
				MeterWithData m = lmi.Meter;
				// Each distinct meter is queried once even if it appears in several history
				// entries, and only fractions whose Location is this very object are kept.
				if (m != null && !meters.Contains(m))
				{
					meters.Add(m);
					List<LtdFractionList> lmiLtds = m.GetLtdFractions(ltdId);
					foreach (LtdFractionList lf in lmiLtds)
					{
						if ((object)lf.Location == (object)this)
						{
							ret.Add(lf);
						}
					}
				}
			}
			return ret;
		}

		#region IMeasurementPoint Members

		public bool SameAs(IMeasurementPoint mPoint2)
		{
			try
			{
				// A point that is not a LocationNode makes the cast throw, while null passes the
				// cast and compares unequal; Equals is not overridden here, so this compares
				// references.
				LocationNode l = (LocationNode)mPoint2;
				return this.Equals(l);
			}
			catch
			{
				throw;
			}
		}

		public string GetName()
		{
			return this.Name;
		}

		#endregion

		private string earthConnectionInfo = "";
		private string shortCircuitInfo = "";
		private string cableInfo = "";
		private string climateInfo = "";
		private string customerInfo = "";
		private string componentAgeInfo = "";
		private string customerComplaintInfo = "";
		private string distributedProductionInfo = "";

		public string DisplayMiscInfo
		{
			get
			{
				// Joins the eight info texts in fixed order, one per line, skipping empty ones;
				// e.g. when only cable and climate info are set, the result is two lines.
				String ret = "";
				AddRow(ref ret, earthConnectionInfo);
				AddRow(ref ret, shortCircuitInfo);
				AddRow(ref ret, cableInfo);
				AddRow(ref ret, climateInfo);
				AddRow(ref ret, customerInfo);
				AddRow(ref ret, componentAgeInfo);
				AddRow(ref ret, customerComplaintInfo);
				AddRow(ref ret, distributedProductionInfo);
				return ret;
			}
			set
			{
			}
		}

		private void AddRow(ref String s, String sInfo)
		{
			// Trims before testing, so whitespace-only info adds nothing; a line break goes only
			// between rows, never first.
			sInfo = sInfo.Trim();
			if (!String.IsNullOrEmpty(sInfo))
			{
				if (!String.IsNullOrEmpty(s))
				{
					s += Environment.NewLine;
				}

				s += sInfo;
			}

		}

		private Double uNom = Double.NaN;
		public Double Unom
		{
			get
			{
				return uNom;
			}
			set
			{
				uNom = value;
			}
		}
		public String EarthConnectionInfo
		{
			get
			{
				return earthConnectionInfo;
			}
			set
			{
				earthConnectionInfo = value;
			}
		}
		public String ShortCircuitInfo
		{
			get
			{
				return shortCircuitInfo;
			}
			set
			{
				shortCircuitInfo = value;
			}
		}
		public String CableInfo
		{
			get
			{
				return cableInfo;
			}
			set
			{
				cableInfo = value;
			}
		}
		public String ClimateInfo
		{
			get
			{
				return climateInfo;
			}
			set
			{
				climateInfo = value;
			}
		}
		public String CustomerInfo
		{
			get
			{
				return customerInfo;
			}
			set
			{
				customerInfo = value;
			}
		}
		public String ComponentAgeInfo
		{
			get
			{
				return componentAgeInfo;
			}
			set
			{
				componentAgeInfo = value;
			}
		}
		public String CustomerComplaintInfo
		{
			get
			{
				return customerComplaintInfo;
			}
			set
			{
				customerComplaintInfo = value;
			}
		}
		public String DistributedProductionInfo
		{
			get
			{
				return distributedProductionInfo;
			}
			set
			{
				distributedProductionInfo = value;
			}
		}
	}
}
