/*
 * Derives a per-assembly 64-bit key, caches it in encrypted form, and uses it to mask byte
 * buffers, with each step running only when the calling assembly and the stack frame three levels
 * up both belong to this assembly. ComputeKey hashes the assembly's public key token, its name and
 * seed values built from the metadata tokens of the nested mixer types. It stores the result
 * through TeaCipher under a lock, so later calls decrypt the cached key instead of hashing again.
 * XorWithKey spreads that key over a buffer. The same file also holds an MD5-based licence check
 * limited by an expiry date, a seven-value sequence generator and a build date.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

internal static class AssemblyGuard
{
    /// <summary>
    /// Holds the key as TeaCipher ciphertext and also serves as ComputeKey's lock object; a
    /// decrypted value of zero means the key has not been computed yet.
    /// </summary>
    private static AssemblyGuard.TeaCipher keyCache = new AssemblyGuard.TeaCipher();

    /// <summary>
    /// Returns 0 to callers from another assembly or callers that fail the frame check; otherwise
    /// returns the cached key, computing it on first use. NoInlining keeps this method as its own
    /// stack frame, which the fixed frame depth in IsCallerFrameTrusted depends on.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static long ComputeKey()
    {
        List<byte> bytes;
        long key = 0;
        Assembly assembly = default;

        if (Assembly.GetCallingAssembly() != typeof(AssemblyGuard).Assembly || !IsTrustedCaller())
        {
            return 0;
        }
        var lockObject = keyCache;
        // Reading the cache, hashing and storing all happen under one lock, so two threads can't
        // both see zero and compute at once; the finally block releases the lock even if hashing
        // throws.
        Monitor.Enter(lockObject);
        try
        {
            key = keyCache.Decrypt();
            if (key == 0)
            {
                assembly = Assembly.GetExecutingAssembly();
                bytes = new List<byte>();

                AssemblyName assemblyName;
                try
                {
                    assemblyName = assembly.GetName();
                }
                catch
                {
                    // If GetName throws, the name and public key token are parsed from FullName
                    // instead.
                    assemblyName = new AssemblyName(assembly.FullName);
                }

                byte[] token = assemblyName.GetPublicKeyToken();
                if (token != null && token.Length == 0)
                {
                    token = null;
                }
                if (token != null)
                {
                    bytes.AddRange(token);
                }
                bytes.AddRange(Encoding.Unicode.GetBytes(assemblyName.Name));

                int element = GetTypeToken(typeof(AssemblyGuard));
                int seed = AssemblyGuard.MixerZeta.ComputeZetaSeed();

                // The type's metadata token and the zeta seed are interleaved byte by byte in a
                // fixed order (element bits 0-7, seed bits 16-23, element bits 16-23, and so on),
                // so both values reach the hash and the key changes whenever the assembly's
                // metadata tokens change.
                bytes.Add((byte)element);
                bytes.Add((byte)(seed >> 16));
                bytes.Add((byte)(element >> 16));
                bytes.Add((byte)(seed >> 24));
                bytes.Add((byte)(element >> 8));
                bytes.Add((byte)(seed >> 8));
                bytes.Add((byte)(element >> 24));
                bytes.Add((byte)seed);

                int count = bytes.Count;
                ulong hash = 0uL;
                int index;

                // Each byte is added to a 64-bit accumulator, which is then shifted and mixed; the
                // byte is zeroed right after use, so the list ends up holding only zeros.
                for (index = 0; index < count; ++index)
                {
                    hash += bytes[index];
                    hash += hash << 20;
                    hash ^= hash >> 12;
                    bytes[index] = 0;
                }
                // Final mixing steps spread the influence of the last bytes into the higher bits
                // before the fixed constant is XORed in.
                hash += hash << 6;
                hash ^= hash >> 22;
                hash += hash << 30;
                key = (long)hash;
                key ^= 5832015581419864892L;
                keyCache.Encrypt(key);
            }
        }
        finally
        {
            Monitor.Exit(lockObject);
        }
        return key;
    }

    /// <summary>
    /// Three 32-bit combiners for the seed mixers; each is a fixed blend of addition, subtraction
    /// and XOR with constants, so the same inputs always give the same output.
    /// </summary>
    private static class MixOps
    {
        internal static int CombineXor(int left, int right)
        {
            return left ^ (right - 1509922314);
        }

        internal static int CombineAdd(int left, int right)
        {
            return (left + 1403041305) ^ (right - 866381715);
        }

        internal static int CombineMix(int left, int right)
        {
            return left ^ ((right - 1289270660) ^ (left - right));
        }
    }

    /// <summary>
    /// XORs each byte with a key byte plus its own index, so applying it twice with the same key
    /// restores the buffer. Example: at i = 9 the mask is keyBytes[1] + 9 cut to one byte, where
    /// keyBytes[1] is bits 40-47 of the key. Callers that fail the checks get the buffer back
    /// unchanged; a null buffer throws at data.Length.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static void XorWithKey(byte[] data)
    {
        if (Assembly.GetCallingAssembly() != typeof(AssemblyGuard).Assembly || !IsTrustedCaller())
        {
            return;
        }
        long key = ComputeKey();
        // Key bytes are taken in a fixed order that is not sequential; the index i & 7 cycles
        // through them every eight bytes.
        byte[] keyBytes = new byte[]
        {
            (byte)key,
            (byte)(key >> 40),
            (byte)(key >> 56),
            (byte)(key >> 48),
            (byte)(key >> 32),
            (byte)(key >> 24),
            (byte)(key >> 16),
            (byte)(key >> 8)
        };
        int i = 0;
        int length = data.Length;
        while (i != length)
        {
            data[i] ^= (byte)(keyBytes[i & 7] + i);
            i++;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private static bool IsTrustedCaller()
    {
        return IsCallerFrameTrusted();
    }

    /// <summary>
    /// Frame 0 is this method, frame 1 is IsTrustedCaller, frame 2 is the guarded method and frame
    /// 3 is that method's caller, so this check judges the caller. Every method in the chain is
    /// NoInlining so that count holds. A missing frame, a RuntimeMethodHandle frame or a type from
    /// another assembly is rejected.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static bool IsCallerFrameTrusted()
    {
        StackTrace stackTrace = new StackTrace();
        StackFrame frame = stackTrace.GetFrame(3);
        MethodBase methodBase = (frame == null) ? null : frame.GetMethod();
        Type type = (methodBase == null) ? null : methodBase.DeclaringType;
        if (type == typeof(RuntimeMethodHandle))
        {
            return false;
        }
        if (type == null)
        {
            return false;
        }
        if (type.Assembly != typeof(AssemblyGuard).Assembly)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Metadata tokens are fixed for a given compiled assembly, so every seed built from them is a
    /// constant for that build.
    /// </summary>
    private static int GetTypeToken(Type type)
    {
        return type.MetadataToken;
    }

    private static class MixerBeta
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int ComputeBetaSeed()
        {
            return AssemblyGuard.MixOps.CombineXor(AssemblyGuard.GetTypeToken(typeof(AssemblyGuard.MixerBeta)), AssemblyGuard.MixOps.CombineMix(AssemblyGuard.MixOps.CombineAdd(AssemblyGuard.GetTypeToken(typeof(AssemblyGuard.MixerAlpha)), AssemblyGuard.GetTypeToken(typeof(AssemblyGuard.MixerZeta))), AssemblyGuard.MixOps.CombineMix(AssemblyGuard.GetTypeToken(typeof(AssemblyGuard.MixerEpsilon)) ^ 1095473733, AssemblyGuard.MixerAlpha.ComputeAlphaSeed())));
        }
    }

    private static class MixerAlpha
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int ComputeAlphaSeed()
        {
            return
                AssemblyGuard.MixOps.CombineAdd(
                    AssemblyGuard.MixOps.CombineAdd(AssemblyGuard.MixerEpsilon.ComputeEpsilonSeed(),
                        AssemblyGuard.MixOps.CombineXor(AssemblyGuard.GetTypeToken(typeof(AssemblyGuard.MixerAlpha)), AssemblyGuard.MixerDelta.ComputeDeltaSeed())), AssemblyGuard.GetTypeToken(typeof(AssemblyGuard.MixerBeta)));
        }
    }

    /// <summary>
    /// Gamma is built from tokens alone and is the only mixer that calls no other mixer, so it ends
    /// every seed chain.
    /// </summary>
    private static class MixerGamma
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int ComputeGammaSeed()
        {
            return AssemblyGuard.MixOps.CombineMix(AssemblyGuard.GetTypeToken(typeof(AssemblyGuard.MixerGamma)), AssemblyGuard.MixOps.CombineXor(AssemblyGuard.GetTypeToken(typeof(AssemblyGuard.MixerZeta)), AssemblyGuard.MixOps.CombineAdd(AssemblyGuard.GetTypeToken(typeof(AssemblyGuard.MixerDelta)),
                        AssemblyGuard.MixOps.CombineMix(AssemblyGuard.GetTypeToken(typeof(AssemblyGuard.MixerEpsilon)), AssemblyGuard.MixOps.CombineXor(AssemblyGuard.GetTypeToken(typeof(AssemblyGuard.MixerAlpha))
                              , AssemblyGuard.GetTypeToken(typeof(AssemblyGuard.MixerBeta)))))));
        }
    }

    private static class MixerDelta
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int ComputeDeltaSeed()
        {
            return AssemblyGuard.MixOps.CombineXor(AssemblyGuard.GetTypeToken(typeof(AssemblyGuard.MixerEpsilon)), AssemblyGuard.GetTypeToken(typeof(AssemblyGuard.MixerGamma)) ^ AssemblyGuard.MixOps.CombineAdd(AssemblyGuard.GetTypeToken(typeof(AssemblyGuard.MixerDelta)), AssemblyGuard.MixOps.CombineMix(AssemblyGuard.GetTypeToken(typeof(AssemblyGuard.MixerBeta)), AssemblyGuard.MixerGamma.ComputeGammaSeed())));
        }
    }

    private static class MixerEpsilon
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int ComputeEpsilonSeed()
        {
            return
                AssemblyGuard.MixOps.CombineMix(
                    AssemblyGuard.MixOps.CombineXor(AssemblyGuard.MixerDelta.ComputeDeltaSeed() ^ 527758446, AssemblyGuard.GetTypeToken(typeof(AssemblyGuard.MixerGamma))),
                        AssemblyGuard.MixOps.CombineAdd(AssemblyGuard.GetTypeToken(typeof(AssemblyGuard.MixerZeta)) ^ AssemblyGuard.GetTypeToken(typeof(AssemblyGuard.MixerBeta)), 1378279728));
        }
    }

    private static class MixerZeta
    {
        /// <summary>
        /// Entry point for the seed: Zeta calls Beta, Beta calls Alpha, Alpha calls Epsilon and
        /// Delta, Epsilon calls Delta, and Delta calls Gamma, so the recursion always ends.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int ComputeZetaSeed()
        {
            return AssemblyGuard.MixOps.CombineMix(AssemblyGuard.MixOps.CombineAdd(AssemblyGuard.GetTypeToken(typeof(AssemblyGuard.MixerDelta)), AssemblyGuard.MixOps.CombineMix(AssemblyGuard.GetTypeToken(typeof(AssemblyGuard.MixerZeta)), AssemblyGuard.GetTypeToken(typeof(AssemblyGuard.MixerAlpha)))), AssemblyGuard.MixerBeta.ComputeBetaSeed());
        }
    }

    /// <summary>
    /// Stores a 64-bit value as two encrypted 32-bit halves using 32 TEA-style rounds with a fixed
    /// four-word key array; Decrypt runs Encrypt's rounds in reverse.
    /// </summary>
    private sealed class TeaCipher
    {
        private int low;
        private int high;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal long Decrypt()
        {
            if (Assembly.GetCallingAssembly() != typeof(TeaCipher).Assembly)
            {
                // Rejected callers get a fixed nonzero constant instead of the stored value.
                return 2918384;
            }
            if (!IsTrustedCaller())
            {
                return 2918384;
            }
            int[] array = new int[] { 0x01234567, 0x089ABCDE, 0x0F1E2D3C, 0x04B5A697 };
            int first = low;
            int second = high;
            int delta = -1640531527;
            // This starting sum is 32 times delta wrapped to 32 bits, which is the sum Encrypt
            // ends on. Each round then undoes the two half-steps in the opposite order, using the
            // same key indices.
            int sum = -957401312;
            for (int i = 0; i < 32; i++)
            {
                second -= ((first << 4 ^ first >> 5) + first ^ sum + array[sum >> 11 & 3]);
                sum -= delta;
                first -= ((second << 4 ^ second >> 5) + second ^ sum + array[sum & 3]);
            }
            for (int i = 0; i < 4; i++)
            {
                array[i] = 0;
            }
            ulong result = (ulong)second << 32;
            result |= (uint)first;
            return (long)result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void Encrypt(long value)
        {
            if (Assembly.GetCallingAssembly() != typeof(TeaCipher).Assembly)
            {
                return;
            }
            if (!IsTrustedCaller())
            {
                return;
            }
            int[] array = new int[] { 0x01234567, 0x089ABCDE, 0x0F1E2D3C, 0x04B5A697 };
            int delta = -1640531527;
            int first = (int)value;
            int second = (int)(value >> 32);
            int sum = 0;
            for (int i = 0; i < 32; i++)
            {
                first += ((second << 4 ^ second >> 5) + second ^ sum + array[sum & 3]);
                sum += delta;
                second += ((first << 4 ^ first >> 5) + first ^ sum + array[sum >> 11 & 3]);
            }
            for (int i = 0; i < 4; i++)
            {
                array[i] = 0;
            }
            // Only the ciphertext halves are kept; the plain value is not stored in the object.
            low = first;
            high = second;
        }

        /// <summary>
        /// Encrypting zero at construction makes a fresh cache decrypt to zero, the value
        /// ComputeKey treats as not yet computed.
        /// </summary>
        internal TeaCipher()
        {
            Encrypt(0);
        }
    }
}

internal static class LicenseChecks
{
    /// <summary>
    /// ExpiryDate is compared with DateTime.UtcNow in IsHashMatch.
    /// </summary>
    private static class DateLimits
    {
        public static DateTime ExpiryDate = new DateTime(2017, 10, 31);

        public static DateTime EpochDate = new DateTime(2010, 1, 1);
    }

    /// <summary>
    /// Hashes the UTF-8 text with MD5, formats each byte with a looked-up format string and
    /// compares the result, ignoring case, with a looked-up reference string. Any exception,
    /// including a null text reaching GetBytes, leaves the result false.
    /// </summary>
    internal static bool IsHashMatch(string text)
    {
        bool result = false;
        StringBuilder stringBuilder = new StringBuilder();
        try
        {
            MD5 md5 = MD5.Create();
            try
            {
                byte[] array = md5.ComputeHash(Encoding.UTF8.GetBytes(text));
                for (int i = 0; i < array.Length; i++)
                {
                    stringBuilder.Append(array[i].ToString(ResourceStrings.LookupString(-274475864)));
                }
            }
            finally
            {
                if (md5 != null)
                {
                    ((IDisposable)md5).Dispose();
                }
            }
            result = (StringComparer.OrdinalIgnoreCase.Compare(stringBuilder.ToString(), ResourceStrings.LookupString(-274475871)) == 0);
        }
        catch
        {
        }
        // ExpiryDate has Unspecified kind, and DateTime comparison uses ticks only, so the limit
        // acts as midnight UTC on that day; true needs both a match and a time before it.
        return DateTime.UtcNow < DateLimits.ExpiryDate & result;
    }
}

internal static class Iterators
{
    /// <summary>
    /// Produces seven ints through a switch-based state machine. States 0 to 6 each set a value and
    /// move on, state 7 ends the sequence, and -1, set during each step and after the end, keeps
    /// returning false.
    /// </summary>
    internal sealed class ValueIterator : ITypedStateProvider<int>, IStateProvider, ITypedStateReader<int>, IChangeNotifier, IStateReader
    {
        private int state;

        private int current;

        private int initialThreadId;

        private int seed;

        public int InitialSeed;

        /// <summary>
        /// An object built with state -2 can hand itself out once from GetStateReader on the
        /// creating thread; with any other state it hands out new readers.
        /// </summary>
        [DebuggerHidden]
        public ValueIterator(int initialState)
        {
            this.state = initialState;
            this.initialThreadId = Thread.CurrentThread.ManagedThreadId;
        }

        [DebuggerHidden]
        void IChangeNotifier.__nbbb47bd0f8df041fcef8bad3()
        {
        }

        bool IStateReader.IsReady()
        {
            switch (this.state)
            {
                default:
                    return false;
                case 0:
                    this.state = -1;
                    this.current = -2012756159;
                    this.state = 1;
                    return true;
                // Example: with seed 0 the second value is -1098034441. The seed is set only in
                // GetStateReader, from InitialSeed.
                case 1:
                    this.state = -1;
                    this.current = (this.seed ^ -1098034441);
                    this.state = 2;
                    return true;
                case 2:
                    this.state = -1;
                    this.current = 1327786882;
                    this.state = 3;
                    return true;
                case 3:
                    this.state = -1;
                    this.current = 1307335030;
                    this.state = 4;
                    return true;
                case 4:
                    this.state = -1;
                    this.current = -1641106998;
                    this.state = 5;
                    return true;
                case 5:
                    this.state = -1;
                    this.current = (this.seed ^ -582234214);
                    this.state = 6;
                    return true;
                case 6:
                    this.state = -1;
                    this.current = -1648738841;
                    this.state = 7;
                    return true;
                case 7:
                    this.state = -1;
                    return false;
            }
        }

        [DebuggerHidden]
        int ITypedStateReader<int>.GetCurrentValue()
        {
            return this.current;
        }

        [DebuggerHidden]
        void IStateReader.__n5d6469865e9daca5285c7612()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Boxes the current int for the non-generic reader.
        /// </summary>
        [DebuggerHidden]
        object IStateReader.GetCurrentValue()
        {
            return this.current;
        }

        /// <summary>
        /// Reuses this object only while it is still unused (state -2) and on the thread that
        /// created it; otherwise it returns a new reader starting at state 0, so separate
        /// enumerations don't share state. In both cases seed is copied from InitialSeed here, so
        /// later changes to InitialSeed only affect readers obtained afterwards.
        /// </summary>
        [DebuggerHidden]
        ITypedStateReader<int> ITypedStateProvider<int>.GetStateReader()
        {
            Iterators.ValueIterator result;
            if (this.state == -2 && this.initialThreadId == Thread.CurrentThread.ManagedThreadId)
            {
                this.state = 0;
                result = this;
            }
            else
            {
                result = new Iterators.ValueIterator(0);
            }
            result.seed = this.InitialSeed;
            return result;
        }

        [DebuggerHidden]
        IStateReader IStateProvider.GetStateReader()
        {
            return ((ITypedStateProvider<int>)this).GetStateReader();
        }
    }
}

internal static class BuildInfo
{
    /// <summary>
    /// A fixed DateTime with no time part and Unspecified kind, set when the class is initialised.
    /// </summary>
    public static DateTime BuildDate = new DateTime(2017, 8, 11);
}
