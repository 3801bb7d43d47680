/*
 * Declares the read-only access-point facts that vendor rules consume, and the login type whose
 * ACCEPT_TERMS value those rules test against all other values.
 */
namespace Vendors
{
    public enum ELoginType : byte
    {
        UNKNOWN = 0,
        ACCEPT_TERMS = 1,
        SIGN_IN = 2
    };

    public interface IAPInfo
    {
        string Name { get; }
        bool Public { get; }
        bool Paid { get; }
        bool IsCP { get; }
        bool Verified { get; }
        bool HasPassword { get; }
        bool Preferred { get; }
        bool WISPrCredsKnown { get; }
        bool WISPr { get; }
        ELoginType LoginType { get; }
        bool Locked { get; }
    }
}
