using System.Collections.Generic;
using ZalraNo.Model.Event;

namespace DomainEntities
{
	/// <summary>
	/// A monitor channel corresponds to the association between
	/// a specific source of data within a site and the recording
	/// of meterings indicating electricity flowing in or out
	/// of the monitored source.
	/// 
	/// This interface is the foundation for extending the application
	/// to support point types other than MonitorChannels.
	/// </summary>
	public interface IMeasurementPoint
	{
		/// <summary>
		/// Does this Measurement Point refer to the same source and
		/// meter evaluation as the passed in Measurement Point?
		/// </summary>
		/// <param name="mPoint2">Measurement Point for comparison</param>
		/// <returns>True when the points are the same</returns>
		bool SameAs(IMeasurementPoint mPoint2);

		/// <summary>
		/// Descriptive name for this Measurement Point.
		/// 
		/// e.g 'Calrevel-Outside_Supply'
		/// </summary>
		/// <returns>Descriptive name</returns>
		string GetName();

		/// <summary>
		/// Collection of configuration fractions assigned with a
		/// particular Location Type Definition Id.
		/// </summary>
		/// <param name="ltdId">Location Type Definition Id</param>
		/// <returns>List of fraction elements</returns>
		List<LtdFractionList> GetLtdFractions(string ltdId);

		/// <summary>
		/// Latest available (if at all) instance of ParameterCollection 
		/// associated with this Measurement Point.
		/// </summary>
		ParameterCollection LatestConfiguration { get;}
	}
}
