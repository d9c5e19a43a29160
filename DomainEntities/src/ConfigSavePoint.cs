/*
 * Holds one saved configuration of a device, with its ids, config and install times and a raw
 * config text, and parses that text into a parameter collection each time Configuration is read.
 */
using System;
using System.Text;
using ZalraNo.Model;
using ZalraNo.Model.Event;
using ZalraNo.Parsing;

namespace DomainEntities
{
	public class ConfigSavePoint
	{

		private int deviceId = -1;
		private long configId = -1;
		private DateTime configTime = DateTime.MinValue;
		private DateTime installTime = DateTime.MinValue;
		private String configString = "";

		public int DeviceId
		{
			get
			{
				return deviceId;
			}

			set
			{
				deviceId = value;
			}
		}

		public long ConfigId
		{
			get
			{
				return configId;
			}

			set
			{
				configId = value;
			}
		}

		public DateTime ConfigTime
		{
			get
			{
				return configTime;
			}

			set
			{
				configTime = value;
			}
		}

		public DateTime InstallTime
		{
			get
			{
				return installTime;
			}

			set
			{
				installTime = value;
			}
		}

		public string ConfigString
		{
			get
			{
				return configString;
			}

			set
			{
				configString = value;
			}
		}
		public ParameterCollection Configuration
		{
			get
			{
				try
				{
					// Each '|' becomes a line break and a final '$' line is added before the ASCII
					// bytes go to the parser; e.g. "A=1|B=2" becomes the lines A=1, B=2, $.
					String cs = configString.Replace("|", Environment.NewLine);
					cs += Environment.NewLine + "$";
					return Parser.ParseParameters(Encoding.ASCII.GetBytes(cs));

				}
				catch
				{
					throw ;
				}
			}
		}
	}
}
