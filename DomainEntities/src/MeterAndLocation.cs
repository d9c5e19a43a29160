/*
 * Pairs a meter code with a location code; both are set once in the constructor and can only be
 * read afterwards.
 */
namespace DomainEntities
{
    public class MeterAndLocation
    {
        private string meterCode = string.Empty;
        public string MeterCode
        {
            get { return meterCode; }
        }

        private string locationCode = string.Empty;
        public string LocationCode
        {
            get { return locationCode; }
        }

        public MeterAndLocation(string meterCode, string locationCode)
        {
            this.meterCode = meterCode ;
            this.locationCode = locationCode ;
        }
    }
}
