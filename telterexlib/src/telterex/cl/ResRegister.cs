/*
 * Client registration response with the registration response id and a description string, which
 * is null until set.
 */
using Prot.Enums;

namespace telterex.cl
{
    /// <summary>
    /// Client registration response.
    /// </summary>
    public class ResRegister : Response
    {
        private string description;

        public ResRegister() : base(CCMPResIDS.CCMP_RES_ID_CLIENT_REG)
        {
        }


        public string Description
        {
            get
            {
                return this.description;
            }
            set
            {
                this.description = value;
            }
        }
    }
}
