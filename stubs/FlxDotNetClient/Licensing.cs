// Stand-in for the FlxDotNetClient licensing client: only the members 002's licence check calls.
// It holds no publisher key or trusted identity, so no licence it is given can be verified and it
// grants no feature: every check made through it is refused.
using System.Collections.Generic;

namespace FlxDotNetClient
{
    public interface IFeature
    {
        string Name { get; }
    }

    public interface ILicenseManager
    {
        void Reset();
        void AddBufferLicenseSource(byte[] buffer, string name);
        IEnumerable<IFeature> GetFeatureCollection(byte[] buffer);
    }

    public interface ILicensing
    {
        ILicenseManager LicenseManager { get; }
    }

    public static class LicensingFactory
    {
        public static ILicensing GetLicensing(byte[] identityData)
        {
            return new Licensing();
        }

        private sealed class Licensing : ILicensing, ILicenseManager
        {
            private readonly List<KeyValuePair<string, byte[]>> m_sources = new List<KeyValuePair<string, byte[]>>();

            public ILicenseManager LicenseManager { get { return this; } }

            public void Reset()
            {
                m_sources.Clear();
            }

            public void AddBufferLicenseSource(byte[] buffer, string name)
            {
                m_sources.Add(new KeyValuePair<string, byte[]>(name, buffer));
            }

            /// <summary>
            /// Features come only from licences whose signature verifies against the publisher identity;
            /// the stand-in has no key to verify with, so the collection is always empty.
            /// </summary>
            public IEnumerable<IFeature> GetFeatureCollection(byte[] buffer)
            {
                return new IFeature[0];
            }
        }
    }
}
