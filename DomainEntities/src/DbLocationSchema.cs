using System;

namespace DomainEntities
{
    /// <summary>
    /// This is a proxy to the database DbLocationSchema class.
    /// </summary>
    public class DbLocationSchema
    {
        public DbLocationSchema()
        {
        }

        /// <summary>
        /// Node is this is the new name.
        /// </summary>
        public long NodeId
        {
            // No value is checked here; the Job class reads the DateTime members and treats
            // DateTime.MinValue as unset.
            get;
            set;
        }
        
        /// <summary>
        /// In the DB it is a long.
        /// </summary>
        public int SchemaId
        {
            get;
            set;
        }

        public DateTime ExtraStartTime
        {
            get;
            set;
        }

        public DateTime EarliestEndPoint
        {
            get;
            set;
        }

        public DateTime StoreSuccessTime
        {
            get;
            set;
        }

        public DateTime GiveUpTime
        {
            get;
            set;
        }
    }
}
