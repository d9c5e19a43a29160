using System;

namespace DomainEntities
{
	/// <summary>
	/// Extension of the DbScheme which ends up in the 
	/// Measure database.
	/// 
	/// It is that class that needs to support the members
	/// added here.
	/// </summary>
	public struct DbSchema
	{
		/// <summary>
		/// ID in database.
		/// </summary>
		public int id;
		/// <summary>
		/// Name of schema
		/// </summary>
		public string name;
		/// <summary>
		/// Day and time when the schema takes effect.
		/// </summary>
		public System.DateTime startDate;
		/// <summary>
		/// Collection period (configuration of reporting rate)
		/// </summary>
		public int collectPeriod;
		/// <summary>
		/// Is the schema to collect minimum and maximum averages
		/// for RMS values and Median for Central Tendency values 
		/// over a reporting period?
		/// </summary>
		public bool reqMedMinMax;
		/// <summary>
		/// Is the schema to collect harmonics?
		/// </summary>
		public bool reqHarmonics;
		/// <summary>
		/// Is the schema to collect power frequency?
		/// </summary>
		public bool reqFreq;
		/// <summary>
		/// Is the schema to collect energy readings?
		/// </summary>
		public bool reqEnergy;
		/// <summary>
		/// Indicates if this schema requires to erase any previously
		/// collected data that goes against the schema.
		/// </summary>
		public bool eraseData;
		/// <summary>
		/// Indicates that all readings are required except energy readings.
		/// </summary>
		public bool allExceptEnergy;
	}
}
