/*
 * Log settings sent by the server: a file size and a server time, both plain values with no units
 * or checks enforced here.
 */
namespace telterex.cl
{
    public class Log
    {
        private int fileSize;
        private long serverTime;

        public int FileSize 
        {
            get 
            {
                return this.fileSize;
            }
            set
            {
                this.fileSize = value;
            }
        }

        public long ServerTime 
        {
            get 
            {
                return this.serverTime;
            }
            set
            {
                this.serverTime = value;
            }
        }
    }
}
