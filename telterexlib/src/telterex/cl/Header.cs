namespace telterex.cl
{
    /// <summary>
    /// The header of a request and of a response: the client id (Cnc). Prepare fills it from the
    /// profile; a registration response carries the new id in it.
    /// </summary>
    public class Header
    {
        private int cnc;

        public void Prepare()
        {
            cnc = Prot.Profs.Client.CurrClientID;
        }

        public int Cnc
        {
            get { return this.cnc; }
            set { this.cnc = value; }
        }
    }
}
