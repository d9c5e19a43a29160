/*
 * Stores one error record for a meter: an ErrorType value, a schema id, a timestamp and a GivingUp
 * flag that starts false. It runs no logic, and the enum lists the error kinds from
 * CONNECTION_ERROR through NoData.
 */
using System;

using ZalraNo.Model;
using ZalraNo.Model.Event;

namespace DomainEntities
{
  public class ErrorLog
  {
    public enum ErrorType
    {
      CONNECTION_ERROR,
      DOWNLOAD_ERROR,
      PARSE_ERROR,
      SYNCH_TIME_ERROR,
      ERASE_DATA_ERROR,
      DSP_EVENT_ERROR,
      NoData
    }

    ErrorType typeOfError;

    public ErrorType TypeOfError
    {
      get { return typeOfError; }
      set { typeOfError = value; }
    }
    MeterWithData meter;

    public MeterWithData Meter
    {
      get { return meter; }
      set { meter = value; }
    }
    int schemaId;

    public int SchemaId
    {
      get { return schemaId; }
      set { schemaId = value; }
    }
    DateTime time;

    public DateTime Time
    {
      get { return time; }
      set { time = value; }
    }
    bool givingUp = false;

    public bool GivingUp
    {
      get { return givingUp; }
      set { givingUp = value; }
    }
  }
}
