/*
 * Wraps a meter info model as a device record: most properties read and write straight through to
 * the model, while the port is also kept as an int beside the model's string. Connection types are
 * stored as fixed codes and mapped to display texts and back by the two static converters, and the
 * ConnectionType setter accepts only a code the forward converter knows. Devices made by
 * UserCreate get ids from a shared downward counter and a flag marking user creation, and
 * UserDelete marks a device as deleted by the user.
 */
using System;
using System.Collections.Generic;
using ZalraNo.Model;

namespace DomainEntities
{
	public class Device
	{
		/// <summary>
		/// Shared by all instances; each constructor call takes the next value, so DebugId numbers
		/// the devices made in this process starting at 1.
		/// </summary>
		private static int ticker = 0;
		private int debugId;
		public int DebugId
		{
			get { return debugId; }
		}
		public Device(int id)
		{
			_id = id;
			debugId = ++ticker;
		}
		/// <summary>
		/// Takes the model reference and parses its string port; if parsing fails, _ipPort keeps
		/// its initial 5000.
		/// </summary>
		public Device(int id, MeterInfoModel meter)
			: this(id)
		{
			this._meterInfoModel = meter;
			Int32 port;
			if (Int32.TryParse(meter.IpPort, out port))
			{
				_ipPort = port;
			}
		}

        private MeterInfoModel _meterInfoModel = new MeterInfoModel();

		private Int32 _id = -1;

		private List<ErrorLog> _latestErrors = new List<ErrorLog>();

		#region accessors
		public int Id
		{
			get { return _id; }
		}

		public MeterInfoModel GetMeterInfoModel()
		{
			return _meterInfoModel;
		}

		public List<ErrorLog> LatestErrors
		{
			get { return _latestErrors; }
			set { _latestErrors = value; }
		}

		public String Name
		{
			get { return _meterInfoModel.MeterName; }
			set { _meterInfoModel.MeterName = value; }
		}

		public String SerialNumber
		{
			get { return _meterInfoModel.SerialNumber; }
			set { _meterInfoModel.SerialNumber = value; }
		}

		public String Place
		{
			get { return _meterInfoModel.Place; }
			set { _meterInfoModel.Place = value; }
		}

		public String PhoneNumber
		{
			get { return _meterInfoModel.PhoneNumber; }
			set { _meterInfoModel.PhoneNumber = value; }
		}

		public String IpAddress
		{
			get { return _meterInfoModel.IpAddress; }
			set { _meterInfoModel.IpAddress = value; }
		}

		/// <summary>
		/// Kept beside the model's string form; only this setter and the constructor that takes a
		/// model keep the two in step.
		/// </summary>
		private Int32 _ipPort = 5000;
		public Int32 IpPort
		{
			get { return _ipPort; }
			set 
			{ 
				_ipPort = value; 
					_meterInfoModel.IpPort = value.ToString();
			}
		}

		public String ComPort
		{
			get { return _meterInfoModel.ComPort; }
			set { _meterInfoModel.ComPort = value; }
		}

		public String Speed
		{
			get { return _meterInfoModel.Speed; }
			set { _meterInfoModel.Speed = value; }
		}
		public MeterInfoModel.ProtocolType Protocol
		{
			get { return _meterInfoModel.Protocol; }
			set { _meterInfoModel.Protocol = value; }
		}
		public MeterInfoModel.ManufacturerCode Manufacturer
		{
			get { return _meterInfoModel.Manufacturer; }
			set { _meterInfoModel.Manufacturer = value; }
		}
		public String ConnectionType
		{
			get { return _meterInfoModel.ConnType; }
			set
			{
				try
				{
					// Called only to validate: an unknown code makes it throw, the catch rethrows
					// as an ApplicationException naming this device, and the model keeps its old
					// value.
					Device.ConnectionTypeToString(value);
					_meterInfoModel.ConnType = value;
				}

				catch
				{
					throw new ApplicationException("Connection type not recognized. " + this.ToString());
				}
			}
		}
		public String DisplayConnectionType
		{
			get
			{
				return Device.ConnectionTypeToString(this.ConnectionType);
			}
		}
		public static String ConnectionTypeToString(String ct)
		{
			switch (ct)
			{
				case CONN_TYPE_SERIAL:
					return ZalraNo.AppTextsCalrevel.SERIAL;
				case CONN_TYPE_MODEM:
					return ZalraNo.AppTextsCalrevel.MODEM;
				case CONN_TYPE_ETHERNET:
					return ZalraNo.AppTextsCalrevel.ETHERNET;
				case CONN_TYPE_TCP_SOCKET:
					return ZalraNo.AppTextsCalrevel.TCP_SOCKET;
				case CONN_TYPE_GPRS:
					// GPRS returns its own code, not a display text.
					return CONN_TYPE_GPRS;
			}
			throw new ApplicationException("Connection type not recognised: " + ct);
		}
		public static String StringToConnectionType(String s)
		{
			if (s.Equals(ZalraNo.AppTextsCalrevel.SERIAL))
			{
				return CONN_TYPE_SERIAL;
			}
			else if (s.Equals(ZalraNo.AppTextsCalrevel.MODEM))
			{
				return CONN_TYPE_MODEM;
			}
			else if (s.Equals(ZalraNo.AppTextsCalrevel.ETHERNET))
			{
				return CONN_TYPE_ETHERNET;
			}
			else if (s.Equals(ZalraNo.AppTextsCalrevel.TCP_SOCKET))
			{
				return CONN_TYPE_TCP_SOCKET;
			}
			throw new ApplicationException("Connection string not recognised: " + s);
		}
		public const String CONN_TYPE_SERIAL = "SERIAL";
		public const String CONN_TYPE_MODEM = "MODEM";
		public const String CONN_TYPE_ETHERNET = "ETHERNET";
		public const String CONN_TYPE_TCP_SOCKET = "TCP_SOCKET";
		public const String CONN_TYPE_GPRS = "GPRS";

		private bool createdByUser = false;
		public bool CreatedByUser
		{
			get { return createdByUser; }
		}
		private bool deletedByUser = false;
		public bool DeletedByUser
		{
			get { return deletedByUser; }
		}
		/// <summary>
		/// Starts at -1 and counts down, so successive user-created devices get -1, -2, -3 and no
		/// two of them share an id; SetId can replace one later.
		/// </summary>
		private static int userIndexCounter = -1;
		public static Device UserCreate()
		{
			Device d = new Device(userIndexCounter);
			userIndexCounter--;
			// Set through the property so the model's port string matches the int.
			d.IpPort = 5000;
			d.createdByUser = true;
			// Goes through the validating setter; TCP_SOCKET is a known code, so this does not
			// throw.
			d.ConnectionType = CONN_TYPE_TCP_SOCKET;
			return d;
		}
		public static void UserDelete(Device d)
		{
			d.deletedByUser = true;
		}
		public void SetId(int id)
		{
			_id = id;
		}
		#endregion

		#region Overrides

		public override String ToString()
		{
			return String.Format("{0} ({1})", this.Name, this.SerialNumber);
		}
		#endregion
	}
}
