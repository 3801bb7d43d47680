/*
 * Holds the request side of a community cache. ReqCommunityCache pairs a partition service
 * indication with an array of ReqPartition entries, each holding a name, a timestamp and an error
 * indication.
 */
namespace telterex.cl
{
    public class ReqPartition
    {
        string pidName;
        long timeStamp;
        int errIndication;

        public int ErrIndication
        {
            get { return errIndication; }
            set { errIndication = value; }
        }
        
        public long TimeStamp
        {
            get { return timeStamp; }
            set { timeStamp = value; }
        }
        
        public string PidName
        {
            get { return pidName; }
            set { pidName = value; }
        }
    }


    public class ReqCommunityCache
    {
        int partitionServiceIndication;
        /// <summary>
        /// Starts null; the setter keeps the caller's array itself, so later edits to that array
        /// show through ReqPartition.
        /// </summary>
        ReqPartition[] reqPartition;

        public ReqPartition[] ReqPartition
        {
            get { return reqPartition; }
            set { reqPartition = value; }
        }

        public int PartitionServiceIndication
        {
            get { return partitionServiceIndication; }
            set { partitionServiceIndication = value; }
        }
        
        
    }
}
