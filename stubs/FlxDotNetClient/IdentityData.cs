// Stand-in for the identity data the licensing client is given (normally generated for a publisher):
// empty, as the stand-in holds no publisher identity.
namespace IdentityData
{
    public static class IdentityClient
    {
        public static readonly byte[] IdentityData = new byte[0];
    }
}
