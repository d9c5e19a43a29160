/*
 * Holds service settings, each behind a public getter and setter: TCP and UDP addresses and ports,
 * an ignore list, thread and connection-attempt limits, two sleep times, a log and download path,
 * a log verbosity and archive and delete ages in days. Numeric settings start at -1 and strings at
 * empty, except the two day counts, which start at 0.
 */
using System;

namespace DomainEntities
{
	public class Parameters
	{
		private string metdacTcpIpAddress = "";
		public String MetdacTcpIpAddress
		{
			get { return metdacTcpIpAddress; }
			set { metdacTcpIpAddress = value; }
		}

		/// <summary>
		/// Stays -1 until assigned, which is outside the valid port range.
		/// </summary>
		private int metDacTcpIpPort = -1;
		public int MetDacTcpIpPort
		{
			get { return metDacTcpIpPort; }
			set { metDacTcpIpPort = value; }
		}

		private String metDacUdpAddress = "";
		public String MetDacUdpAddress
		{
			get { return metDacUdpAddress; }
			set { metDacUdpAddress = value; }
		}
		private int metDacUdpPort = -1;
		public int MetDacUdpPort
		{
			get { return metDacUdpPort; }
			set { metDacUdpPort = value; }
		}
		



		/// <summary>
		/// Kept as one raw string; nothing here splits it.
		/// </summary>
		private String ignoreList = "";
		public String IgnoreList
		{
			get
			{
				return ignoreList;
			}
			set
			{
				ignoreList = value;
			}
		}

		private int maxNoOfProcessThreads = -1;
		public int MaxNoOfProcessThreads
		{
			get
			{
				return maxNoOfProcessThreads;
			}
			set
			{
				maxNoOfProcessThreads = value;
			}
		}

		private int noOfConnectionAttempts = -1;
		public int NoOfConnectionAttempts
		{
			get
			{
				return noOfConnectionAttempts;
			}
			set
			{
				noOfConnectionAttempts = value;
			}
		}

		private int sleepTimeBetweenGettingJobs = -1;
		public int SleepTimeBetweenGettingJobs
		{
			get
			{
				return sleepTimeBetweenGettingJobs;
			}
			set
			{
				sleepTimeBetweenGettingJobs = value;
			}
		}

		private int sleepTimeOnFailedConnection = -1;
		public int SleepTimeOnFailedConnection
		{
			get
			{
				return sleepTimeOnFailedConnection;
			}
			set
			{
				sleepTimeOnFailedConnection = value;
			}
		}

		private string logAndDownloadPath = "";
		public string LogAndDownloadPath
		{
			get
			{
				return logAndDownloadPath;
			}
			set
			{
				logAndDownloadPath = value;
			}
		}

		private int logVerbosity = -1;
		public int LogVerbosity
		{
			get
			{
				return logVerbosity;
			}
			set
			{
				logVerbosity = value;
			}
		}

		private int noOfDaysBeforeArchiving = 0;

		public int NoOfDaysBeforeArchiving
		{
			get { return noOfDaysBeforeArchiving; }
			set { noOfDaysBeforeArchiving = value; }
		}
		private int noOfDaysBeforeDeletingDownloads = 0;

		public int NoOfDaysBeforeDeletingDownloads
		{
			get { return noOfDaysBeforeDeletingDownloads; }
			set { noOfDaysBeforeDeletingDownloads = value; }
		}
	}
}
