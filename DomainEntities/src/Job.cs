using System;

namespace DomainEntities
{
    public class Job
    {

        DbLocationSchema ls;
        LocationNode _location;
        Schema _schema;

        public Job()
        {
            // A fresh DbLocationSchema leaves every time at DateTime.MinValue, which the
            // properties below read as "never".
            ls = new DbLocationSchema();       
        }

        public Job(DbLocationSchema ls, LocationNode loc, Schema schema)
        {
            this.ls = ls;            
            this._location = loc;
            this._schema = schema;
        }

        /// <summary>
        /// Holds the "current time" configured for a job. It is the last entered
        /// "manual interaction". When this is set it overrides what is stored
        /// in DbLocationSchema. That is also why all other time properties looks in
        /// ls instead of their primary data.
        /// </summary>
        public DateTime ExtraStartTime
        {
            get { return ls.ExtraStartTime; }
            set { ls.ExtraStartTime = value; }
        }

        /// <summary>
        /// The time when this job was succesfully completed. 
        /// Use this to determine if the scheduled job should start now or not.
        /// This is a time when we are confident that we have logged BOTH time data and
        /// events, or just for one of them.
        /// </summary>
        public DateTime StoreSuccessTime
        {
            get { return ls.StoreSuccessTime; }
            set { ls.StoreSuccessTime = value; }            
        }

        /// <summary>
        /// If there are errors when trying to log a job, we write down the 
        /// lastsucces, but also the failure we got. 
        /// If this then is before the successtime we won't take the failure into account.
        /// Only if the failure time is after the last success. We should also have an upper
        /// limit. So if we fail to get a connection once a day- we do not want to finish off
        /// the job.
        /// </summary>
        public DateTime GiveUpTime
        {
            get { return ls.GiveUpTime; }
            set { ls.GiveUpTime = value; }
        }

        /// <summary>
        /// The location clock (device) will roll over 2044-09-21 (4 billion seconds).
        /// Then something must be done. If we are in the proccess of downloading the events 
        /// -the maximum event time will be negative. The end time is the next collect period 
        /// after the maximum possible time for our negative number. That is at -124 hours from
        /// the exact turn point. Then we must require to have collected data up until at least that time.
        /// This is used by the Scheduler to know.. If it is before this time when it is started, it will
        /// continue the proccess of downloading the event file.
        /// </summary>
        public DateTime EarliestEndPoint
        {
            get { return ls.EarliestEndPoint; }
            set { ls.EarliestEndPoint = value; }
        }

        /// <summary>
        /// True if the job has been successful last time.
        /// False if the job has been successful last time but, something bad happened lately.
        /// null if no information can be found. (Logging not started)
        /// Gives no information about a running state. If a job is running and has 
        /// missed its planned start. This will still give false (as default) if this
        /// Schema is ticking. 
        /// </summary>
        public bool? SuccessValueStateImage
        {
            // Outcome: true while the next expected success is still ahead; false when a give-up
            // is newer than the last success; null without a ticking schema, with no history, or
            // when success is newer than give-up.
            get
            {
                // if a job is not ticking it has no information.
                bool? backUpValue = null;

                if (LatestStoreSuccessAndFinished != null)
                {
                    if ((bool)LatestStoreSuccessAndFinished)
                        return true;
                    else
                        backUpValue = false;
                }

                // A success newer than the give-up hides the false from above, so an overdue but
                // not failing job reports null.
                if (LatestSuccessLaterThanLatestGiveUp != null)
                    if ((bool)LatestSuccessLaterThanLatestGiveUp)
                        backUpValue = null;

                if (LatestSuccessLaterThanLatestGiveUp == null)
                    backUpValue = null;
                
                return backUpValue;
            }
        }

        /// <summary>
        /// Given both information "success" and "give up",
        /// we try to figure out if the last proccess was ok
        /// or not. 
        /// </summary>
        public bool? LatestStoreSuccessAndFinished
        {
            get
            {
                bool? val = null;
                // A missing schema or a CollectPeriod of zero or less means the job is not
                // ticking, so no answer (null).
                if (Schema != null && Schema.CollectPeriod > 0)
                {                    
                    if (NextExpectedStoreSuccess > DateTime.Now)
                        return true;
                    else 
                        return false;
                }
                return val;
            }
        }

        /// <summary>
        /// If a job is failing and its latest try will end more. We do not need
        /// to notify the user about this.       
        /// </summary>
        public bool? LatestSuccessLaterThanLatestGiveUp
        {
            get
            {
                bool? val = null;
                if (Schema != null && Schema.CollectPeriod > 0)
                {
                    // Both times at MinValue means nothing has ever been processed.
                    if (StoreSuccessTime == DateTime.MinValue &&
                        GiveUpTime == DateTime.MinValue)
                    {
                        // if no success and no give up event has ever occured, this is 
                        // not interesting. 
                        return val;
                    }
                    // On equal times the success wins.
                    if (StoreSuccessTime >= GiveUpTime)
                        val = true;
                    else if (GiveUpTime > StoreSuccessTime)
                        val = false;
                }
                return val;
            }
        }

        /// <summary>
        /// If both success and give-ups are interesting, and this is the latest (last proccessed)
        /// try, then we will need to know when it finished. It could have been started anytime thanks to the
        /// manual interrupt function and the suicide button.                
        /// </summary>
        public DateTime LatestFinishedJob
        {
            get
            {
                // take the latest time of success or give-up.
                DateTime actuallyLatest = StoreSuccessTime;
                // Whichever of success or give-up happened last; MinValue when neither has.
                if (GiveUpTime > actuallyLatest)
                    actuallyLatest = GiveUpTime;
                return actuallyLatest;
            }
        }

        public DateTime NextExpectedStoreSuccess
        {
            get
            {
                DateTime nextExpectedSucess = DateTime.MinValue;
                if (Schema != null && Schema.CollectPeriod > 0)
                {
                    // Example: a success at 10:00 with CollectPeriod 3600 expects the next one by
                    // 11:00.
                    return StoreSuccessTime.AddSeconds(Schema.CollectPeriod);
                }
                return nextExpectedSucess;
            }
        }
        
        /// <summary>
        /// Property for the location of the job.
        /// </summary>
        public LocationNode Location
        {
            get { return _location; }
            set { _location = value; }
        }

        /// <summary>
        /// Property for the device running the job which is set via
        /// the loction connected to the job. It is not possible to
        /// set the device  from the outside.
        /// </summary>
        public Device Device
        {
            get
            {
                // if no meter is connected to the location return null.
                if (_location != null && _location.CurrentMeter != null)
                    return _location.CurrentMeter.Meter;
                else
                    return null;
            }
        }

        /// <summary>
        /// Property for the schema of the job.
        /// </summary>
        public Schema Schema
        {
            get { return _schema; }
            set { _schema = value; }
        }

        /// <summary>
        /// The start time as in the schema.
        /// </summary>
        public DateTime ScheduledStartTime
        {
            get
            {
                if (Schema != null)
                    return Schema.StartDate;
                else
                    return DateTime.MinValue;
            }
        }

        /// <summary>
        /// Return the time parameter stored in the Downloader.TimeParam class.
        /// </summary>
        public DateTime DownloadDataFromTime
        {
            get
            {
                // A set EarliestEndPoint always wins, so an interrupted event download resumes
                // there.
                if (ReasonableStartTime(EarliestEndPoint))
                    return EarliestEndPoint;

                if (IsExtraStartTime)
                {
                    // Reaching here means Schema is set, because IsExtraStartTime needs a
                    // ScheduledStartTime beyond MinValue; one period is stepped back from the last
                    // success.
                    if (ReasonableStartTime(StoreSuccessTime))
                        return StoreSuccessTime.AddSeconds(-Schema.CollectPeriod);
                }
                else if (Schema != null && ReasonableStartTime(Schema.StartDate))
                {
                    if (LatestSuccessLaterThanLatestGiveUp != null)
                        if ((bool)LatestSuccessLaterThanLatestGiveUp)
                            return Schema.StartDate.AddSeconds(-Schema.CollectPeriod).AddMinutes(-10);
                }
                // MinValue means no usable start time was found.
                return DateTime.MinValue;
            }
        }

        private static bool ReasonableStartTime(DateTime time)
        {
            // Both bounds are strict; MinValue, MaxValue and future times are all rejected.
            if (time > new DateTime(2005,1,1) &&
                time < DateTime.Now)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Figures out if it was started manually or not.
        /// </summary>
        public bool IsExtraStartTime
        {
            get
            {
                // A manual start only counts when it is set and earlier than the schema's start
                // date.
                return ExtraStartTime != DateTime.MinValue &&
                    ExtraStartTime < ScheduledStartTime;
            }
        }

        /// <summary>
        /// Gives back the time a job was started with. Always return the ExtraStartTime if
        /// the job was started manually.
        /// </summary>
        public DateTime StartTimeUsedForThisJob
        {
            get
            {
                if (IsExtraStartTime)
                    return ExtraStartTime;
                else
                    return ScheduledStartTime;
            }
        }

        /// <summary>
        /// Calculates the next schedulered start time.
        /// If LatestStatus is null (never ticked) return ScheduledtStartTime.
        /// Otherwise it is based on the latest "proccess" time. latest proccessed. that could
        /// be success or give up time.
        /// StartDate + CollectPeriod > latestStatus then provide ScheduledtStartTime.
        /// If this is not the case, it continues to return ScheduledStartTime +
        /// CollectPeriod*(number of complete periods during downtime).
        /// </summary>
        public DateTime NextScheduledStartTime
        {
            get
            {
                // this is used to update the joblist ui to see what is going on.
                // scheduled start time is also needed to stretch it....

                // if no schema has been set, this value can not be calculated, return max value.
                DateTime nextTimeInterval;

                DateTime scheduled = ScheduledStartTime;
                // Schema missing or without a start date: no next start can be computed.
                if (scheduled.Equals(DateTime.MinValue))
                    return DateTime.MaxValue;

                // Schema is not null here unless its StartDate is MinValue.
                if (Schema.CollectPeriod <= 0)
                    return DateTime.MaxValue;

                nextTimeInterval = ScheduledStartTime;
                // if the last job was finished before the scheduledSrattTime
                // then there will be a delay in the start time of the next job.
                if (ScheduledStartTime < DateTime.Now && LatestFinishedJob > DateTime.MinValue)
                {
                    // Example: start 08:00, period 3600 s, now 10:30 gives 9000 s, floor(2.5)=2,
                    // +1 = 3, so 11:00, the first slot after now.
                    TimeSpan elapsedTime = DateTime.Now - ScheduledStartTime;
                    // this is now how many periods there has been since we started.
                    
                    int nbrOfInterval=(int)Math.Floor(
                        elapsedTime.TotalSeconds / Schema.CollectPeriod)+1;

                    // if the first job is not finished, and the online one is still running
                    // we want to get to here anyway.
                    nextTimeInterval = ScheduledStartTime.AddSeconds(nbrOfInterval * Schema.CollectPeriod);
                }
                return nextTimeInterval;
            }
        }

        /// <summary>
        /// Write the important data...
        /// ToString does not list errors or if it is ticked or not...
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            string cs;
            try
            {
                // Null checks come first so the text shows which part is missing.
                if (Location == null)
                    return "Job location is null";
                if (Schema == null)
                    return "Job schema is null";
 
                cs = "[Job " + Location.Name.ToString() + " " + Schema.Name.ToString() + " " +
                     StartTimeUsedForThisJob;

                if (IsExtraStartTime)
                        cs += " (Started manually)";
                cs += "]";
            }
            catch (Exception ex)
            {
                // Any failure while building the text gives a fixed string instead of an
                // exception.
                return "Job ToString error";
            }
            return cs;
        }
    }
}
