/*
 * Contract for a message digest: feed single bytes or byte ranges, finish into an output array at
 * an offset, then reset.
 */
namespace Org.BouncyCastle.Crypto
{
    public interface IDigest
    {
        string AlgorithmName { get; }

        int GetDigestSize();

        int GetByteLength();

        void Update(byte input);

        void BlockUpdate(byte[] input, int inOff, int length);

        int DoFinal(byte[] output, int outOff);

        void Reset();
    }
}
