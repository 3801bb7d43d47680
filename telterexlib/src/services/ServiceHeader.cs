namespace services
{
    /// <summary>
    /// The header of a service request: client id, session (the login's cookie) and user id, filled
    /// from the profile by Prepare.
    /// </summary>
    public class ServiceHeader
    {
        private int cnc;
        private int session;
        private int cnu;

        public void Prepare()
        {
            cnc = Prot.Profs.Client.CurrClientID;
            session = Prot.Profs.Client.CurrSessionID;
            cnu = Prot.Profs.User.CurrUserID;
        }

        public int Cnc
        {
            get { return this.cnc; }
        }

        public int Session
        {
            get { return this.session; }
        }

        public int Cnu
        {
            get { return this.cnu; }
        }
    }
}
