// Stand-in for KDLLAESLib, the vendor's COM library that decodes a licence key for
// valdaNia.Core's ApplicationLicenseProvider (IeHookDA decodes the key, IeHookTest its date and
// quantity fields). That library is outside code that cannot be had, and a licence check must stay
// in force: this stand-in decodes no key. Every key decodes to empty text, which the provider
// takes as a wrong key, so no key is ever valid here.

namespace KDLLAESLib
{
    public class k1Class
    {
        /// <summary>Decodes the key into its licence text. Here: nothing, for every key.</summary>
        public void IeHookDA(string context, string key, int mode, ref string decoded)
        {
            decoded = string.Empty;
        }

        /// <summary>Decodes one field of the licence text. Here: nothing, with a non-zero result.</summary>
        public void IeHookTest(string field, string context, ref string decoded, ref short result)
        {
            decoded = string.Empty;
            result = 1;
        }
    }
}
