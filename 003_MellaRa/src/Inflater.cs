/*
 * Decompresses a raw DEFLATE bit stream. Inflate pulls 4096-byte chunks from an InflateStream and
 * copies them to the output until Read returns zero. InflateStream alternates between reading a
 * block header and decoding that block's data, and keeps its decoder state in fields: block type,
 * end-of-block flag, stored bytes left and any unfinished back-reference copy. Because of this, a
 * Read can stop in the middle of a block or a copy, and the next Read resumes there. BitReader
 * hands out bits least significant first and counts its position in bits, while SlidingWindow
 * keeps recent output so back-references can be resolved.
 */
using System;
using System.IO;

/// <summary>
/// 圧縮されたストリームを展開するクラスです。
/// </summary>
internal sealed class Inflater
{
    /// <summary>
    /// 入力ストリームを展開して出力ストリームに書き込みます。
    /// </summary>
    public static void Inflate(Stream input, Stream output)
    {
        byte[] buffer = new byte[4096];
        InflateStream stream = new InflateStream(input);
        int read;
        // The loop ends only when Read returns 0, which happens once the final block has been
        // fully returned.
        while ((read = stream.Read(buffer, 0, buffer.Length)) > 0)
        {
            output.Write(buffer, 0, read);
        }
    }

    /// <summary>
    /// 圧縮データを読み出しながら展開するクラスです。
    /// </summary>
    public sealed class InflateStream
    {
        /// <summary>ビット単位の読み取りを行うオブジェクトです。</summary>
        private BitReader reader;

        /// <summary>現在のブロックのハフマン木です。</summary>
        private CodeTrees trees;

        /// <summary>最終ブロックを読み込んだかどうかです。</summary>
        private bool isFinalBlock;

        /// <summary>非圧縮ブロックの残りバイト数です。</summary>
        private int storedRemaining;

        /// <summary>ブロックの開始位置(ビット)です。</summary>
        private long blockStart;

        /// <summary>最後に読み取った位置(ビット)です。</summary>
        private long blockEnd;

        /// <summary>展開を終えたかどうかです。</summary>
        private bool finished;

        /// <summary>未出力の複写長です。</summary>
        private int copyLength;

        /// <summary>ブロックの終端に達したかどうかです。</summary>
        private bool endOfBlock;

        /// <summary>展開済みデータのスライド窓です。</summary>
        private SlidingWindow window = new SlidingWindow(32769);

        /// <summary>現在のブロックの種類です。</summary>
        private int blockType = -1;

        /// <summary>複写元までの距離です。</summary>
        private int copyDistance = -1;

        /// <summary>
        /// 入力ストリームを指定してインスタンスを作成します。
        /// </summary>
        public InflateStream(Stream input)
        {
            reader = new BitReader(input);
        }

        /// <summary>
        /// 展開したデータを読み出し、読み出したバイト数を返します。
        /// </summary>
        public int Read(byte[] buffer, int offset, int count)
        {
            // A result of 0 means the end of the data; Inflate, Skip and Drain all stop on it.
            if (count == 0 || finished)
            {
                return 0;
            }

            int total = 0;
            while (total < count)
            {
                // A negative blockType means no block is in progress. ReadBlockHeader returns
                // false only after the final block has ended, and that sets finished for good.
                while (blockType < 0 && !finished)
                {
                    finished = !ReadBlockHeader();
                }
                if (finished)
                {
                    break;
                }

                int read = ReadBlockData(buffer, offset + total, count - total);
                if (read > 0)
                {
                    total += read;
                }
                else
                {
                    // ReadBlockData is only called with count above 0, so a zero result means the
                    // block has nothing more to give: its stored bytes are used up or its
                    // end-of-block symbol was seen. Resetting blockType makes the next pass read
                    // the next header.
                    blockType = -1;
                }
            }
            return total;
        }

        /// <summary>
        /// ブロックの先頭部分を読み込みます。続くブロックがなければ false を返します。
        /// </summary>
        private bool ReadBlockHeader()
        {
            // isFinalBlock belongs to the block that just ended. Once that block's data is used
            // up, no further header exists.
            if (isFinalBlock)
            {
                return false;
            }

            blockStart = reader.Position;
            // The header is a 1-bit final flag followed by a 2-bit block type, both taken least
            // significant bit first.
            isFinalBlock = reader.ReadBits(1) > 0;
            blockType = reader.ReadBits(2);
            if (blockType == 0)
            {
                // 非圧縮ブロック
                reader.AlignToByte();
                // A stored block starts on a byte boundary, so the unused bits of the current byte
                // are dropped before the 16-bit length is read. Setting endOfBlock keeps the
                // Huffman path off; storedRemaining tracks this block's data instead.
                int length = reader.ReadBits(16);
                // The one's complement of the length follows; it is not checked.
                reader.ReadBits(16);
                storedRemaining = length;
                trees = null;
                endOfBlock = true;
            }
            else if (blockType == 1)
            {
                // 固定ハフマン符号のブロック
                storedRemaining = 0;
                trees = DeflateTables.FixedTrees;
                endOfBlock = false;
            }
            else if (blockType == 2)
            {
                // 動的ハフマン符号のブロック
                CodeEntry[] literalCodes;
                CodeEntry[] distanceCodes;
                // In a dynamic block the code lengths come from the stream itself and are turned
                // into fresh trees for this block only.
                ReadDynamicCodes(reader, out literalCodes, out distanceCodes);
                storedRemaining = 0;
                trees = DeflateTables.BuildTrees(literalCodes, distanceCodes);
                endOfBlock = false;
            }
            blockEnd = reader.Position;
            return true;
        }

        /// <summary>
        /// 現在のブロックのデータを展開し、展開したバイト数を返します。
        /// </summary>
        private int ReadBlockData(byte[] buffer, int offset, int count)
        {
            int start = offset;
            // Stored bytes are copied straight through and also written to the window, so
            // back-references in later blocks can reach them.
            if (blockType == 0)
            {
                if (storedRemaining > 0)
                {
                    int length = Math.Min(count, storedRemaining);
                    reader.ReadBytes(buffer, offset, length);
                    window.Write(buffer, offset, length);
                    storedRemaining -= length;
                    count -= length;
                    offset += length;
                }
            }
            else if (!endOfBlock)
            {
                // A copy left over from the previous call is finished first, before any new symbol
                // is decoded.
                if (copyLength > 0)
                {
                    CopyPending(buffer, ref offset, ref count);
                }

                while (count > 0)
                {
                    int symbol = DecodeSymbol(reader, trees.LiteralRoot);
                    // Symbol 256 ends the block. endOfBlock stays true, so any further call
                    // returns 0 until Read resets blockType.
                    endOfBlock = symbol == 256;
                    if (endOfBlock)
                    {
                        break;
                    }

                    if (symbol < 256)
                    {
                        buffer[offset++] = (byte)symbol;
                        window.WriteByte((byte)symbol);
                        count -= 1;
                    }
                    else if (symbol <= 285)
                    {
                        // Symbols 257 to 285 give a copy length, and a distance code always
                        // follows. The distance must be from 1 up to the window size (32769 here);
                        // anything else throws InvalidDataException.
                        int length = DecodeLength(reader, symbol);
                        int distance = DecodeDistance(reader, trees.DistanceRoot);
                        if (distance <= 0 || distance > window.Size)
                        {
                            throw new InvalidDataException();
                        }
                        copyDistance = distance;
                        copyLength = length;
                        // If the copy does not fit in the caller's buffer, CopyPending writes what
                        // fits and leaves the rest in copyLength. The loop then goes on only while
                        // count is above 0.
                        CopyPending(buffer, ref offset, ref count);
                    }
                }
            }
            blockEnd = reader.Position;
            return offset - start;
        }

        /// <summary>
        /// 未出力の複写データをバッファに書き込みます。
        /// </summary>
        private void CopyPending(byte[] buffer, ref int offset, ref int count)
        {
            // chunk holds at most copyDistance bytes, so it never includes bytes this copy has yet
            // to produce. Repeating it gives the overlapping copy. Example: distance 1, copyLength
            // 5, count 10 gives a one-byte chunk; the loop writes it four times and the final copy
            // writes it once more, for five copies of the last byte.
            int length = Math.Min(copyLength, count);
            byte[] chunk = window.CopyBack(copyDistance, Math.Min(length, copyDistance));
            // count and copyLength shrink up front. A remainder resumes on the next call with the
            // same copyDistance, which stays valid because the window advances by exactly the
            // bytes written.
            count = count - length;
            copyLength -= length;

            while (length > chunk.Length)
            {
                Array.Copy(chunk, 0, buffer, offset, chunk.Length);
                offset = offset + chunk.Length;
                length -= chunk.Length;
                // Every piece also goes into the window so that the window keeps pace with the
                // output.
                window.Write(chunk, 0, chunk.Length);
            }

            Array.Copy(chunk, 0, buffer, offset, length);
            offset = offset + length;
            window.Write(chunk, 0, length);
        }

        /// <summary>
        /// 指定バイト数を読み飛ばします。すべて読み飛ばせたら true を返します。
        /// </summary>
        public bool Skip(int count)
        {
            byte[] buffer = new byte[1024];
            int read;
            // The loop stops early if Read returns 0, and in that case the result is false.
            while (count > 0 && (read = Read(buffer, 0, Math.Min(1024, count))) > 0)
            {
                count = count - read;
            }
            return count <= 0;
        }

        /// <summary>
        /// 残りのデータをすべて読み捨てます。
        /// </summary>
        public void Drain()
        {
            byte[] buffer = new byte[1024];
            // Read is called repeatedly until it returns 0, so decoding runs to the end of the
            // final block.
            do
            {
            } while (Read(buffer, 0, 1024) > 0);
        }

        /// <summary>
        /// ハフマン木をたどって記号を1つ復号します。
        /// </summary>
        private static int DecodeSymbol(BitReader reader, HuffmanNode node)
        {
            // Each bit moves one level down, with 1 going right and 0 going left. A null child
            // means the bits match no code in the tree, which leads to InvalidDataException.
            while (node != null && !node.IsLeaf)
            {
                if (reader.ReadBits(1) > 0)
                {
                    node = node.Right;
                }
                else
                {
                    node = node.Left;
                }
            }
            if (node == null)
            {
                throw new InvalidDataException();
            }
            return node.Symbol;
        }

        /// <summary>
        /// 長さ記号から複写長を復号します。
        /// </summary>
        private static int DecodeLength(BitReader reader, int symbol)
        {
            int baseLength;
            int extraBits;
            // GetLengthCode gives the base length and the number of extra bits for the symbol. Any
            // extra bits are added to the base as an unsigned number.
            DeflateTables.GetLengthCode(symbol, out baseLength, out extraBits);
            if (extraBits > 0)
            {
                return baseLength + reader.ReadBits(extraBits);
            }
            return baseLength;
        }

        /// <summary>
        /// 距離を復号します。
        /// </summary>
        private static int DecodeDistance(BitReader reader, HuffmanNode root)
        {
            int code = DecodeSymbol(reader, root);
            // The decoded distance symbol indexes both DistanceBase and DistanceExtraBits.
            int baseDistance = DeflateTables.DistanceBase[code];
            int extraBits = DeflateTables.DistanceExtraBits[code];
            if (extraBits > 0)
            {
                int extra = reader.ReadBits(extraBits);
                return baseDistance + extra;
            }
            return baseDistance;
        }

        /// <summary>
        /// 動的ハフマン符号の符号表を読み込みます。
        /// </summary>
        private void ReadDynamicCodes(BitReader reader, out CodeEntry[] literalCodes, out CodeEntry[] distanceCodes)
        {
            // Three counts come first: 5 bits plus 257 literal/length code lengths, 5 bits plus 1
            // distance code lengths, and 4 bits plus 4 code-length code lengths, each of these
            // last stored in 3 bits.
            int literalCount = reader.ReadBits(5) + 257;
            int distanceCount = reader.ReadBits(5) + 1;
            int lengthCodeCount = reader.ReadBits(4) + 4;
            int[] order = DeflateTables.CodeLengthOrder;
            int[] codeLengths = new int[19];
            // The code-length code lengths arrive in the order set by
            // DeflateTables.CodeLengthOrder. Entries not read stay 0.
            for (int i = 0; i < lengthCodeCount; i++)
            {
                codeLengths[order[i]] = reader.ReadBits(3);
            }

            HuffmanNode lengthTree = DeflateTables.BuildTree(DeflateTables.CreateCodes(codeLengths));
            // The literal and distance lengths are decoded as one sequence, so a repeat run may
            // cross from one table into the other; the sequence is split afterwards.
            int[] lengths = ReadCodeLengths(reader, lengthTree, literalCount + distanceCount);

            literalCodes = new CodeEntry[literalCount];
            for (int i = 0; i < literalCount; i++)
            {
                // Value holds each symbol's code length here. AssignCodes then works from these
                // lengths.
                literalCodes[i].Value = lengths[i];
            }
            DeflateTables.AssignCodes(literalCodes);

            distanceCodes = new CodeEntry[distanceCount];
            for (int i = 0; i < distanceCount; i++)
            {
                distanceCodes[i].Value = lengths[i + literalCount];
            }
            DeflateTables.AssignCodes(distanceCodes);
        }

        /// <summary>
        /// 符号長の並びを読み込みます。
        /// </summary>
        private static int[] ReadCodeLengths(BitReader reader, HuffmanNode tree, int count)
        {
            int[] lengths = new int[count];
            int i = 0;
            while (i < count)
            {
                int symbol = DecodeSymbol(reader, tree);
                // Symbols 0 to 15 are code lengths as they stand.
                if (symbol < 16)
                {
                    lengths[i] = symbol;
                }
                else if (symbol == 16)
                {
                    // Symbol 16 repeats the previous length 3 to 6 times. It is rejected as the
                    // first entry or when it would run past count.
                    int repeat = reader.ReadBits(2) + 3;
                    if (i == 0 || i + repeat > count)
                    {
                        throw new InvalidDataException();
                    }
                    for (int j = 0; j < repeat; j++)
                    {
                        lengths[i + j] = lengths[i - 1];
                    }
                    // With the i++ at the bottom of the loop, i moves forward by exactly repeat.
                    i += repeat - 1;
                }
                else if (symbol == 17)
                {
                    // Symbol 17 gives 3 to 10 zeros. The array already holds zeros, so i is simply
                    // moved past them. Example: i is 5 and the 3 extra bits are 2, so zeros is 5,
                    // entries 5 to 9 stay 0 and i ends at 10.
                    int zeros = reader.ReadBits(3) + 3;
                    if (i + zeros > count)
                    {
                        throw new InvalidDataException();
                    }
                    i += zeros - 1;
                }
                else if (symbol == 18)
                {
                    // Symbol 18 gives 11 to 138 zeros and is handled the same way as symbol 17.
                    int zeros = reader.ReadBits(7) + 11;
                    if (i + zeros > count)
                    {
                        throw new InvalidDataException();
                    }
                    i += zeros - 1;
                }
                i++;
            }
            return lengths;
        }
    }

    /// <summary>
    /// ストリームからビット単位で読み取るクラスです。
    /// </summary>
    private sealed class BitReader
    {
        /// <summary>読み込み済みのビットです。</summary>
        private uint bits;

        /// <summary>消費済みのビット数です。</summary>
        private int consumed;

        /// <summary>読み込み済みのビット数です。</summary>
        private int available;

        /// <summary>入力ストリームです。</summary>
        private Stream stream;

        /// <summary>読み取り位置(ビット)です。</summary>
        internal long Position;

        internal BitReader(Stream stream)
        {
            this.stream = stream;
        }

        /// <summary>
        /// 指定ビット数を読み取ります。
        /// </summary>
        internal int ReadBits(int count)
        {
            // Position is advanced by the full count up front, in bits.
            Position = Position + count;
            // needed is the number of bits still missing beyond the unused bits already loaded.
            int needed = count - (available - consumed);
            while (needed > 0)
            {
                // Each new byte is placed above the existing bits, so bits come out least
                // significant first. At the end of the stream ReadByte returns -1, and the checked
                // cast throws OverflowException.
                bits = bits | checked((uint)stream.ReadByte()) << available;
                available += 8;
                needed -= 8;
            }

            // The low count bits past consumed form the result. Example: bits 0b10110110 with
            // consumed 1 and count 3 gives (bits >> 1) & 7, which is 0b011, or 3.
            int result = (int)(bits >> consumed) & ((1 << count) - 1);
            consumed += count;
            if (available == consumed)
            {
                available = consumed = 0;
                bits = 0u;
                return result;
            }
            // Once at least a whole byte has been consumed it is shifted out, which keeps bits
            // within 32 bits. After every call fewer than 8 unused bits remain.
            if (consumed >= 8)
            {
                bits >>= consumed;
                available -= consumed;
                consumed = 0;
            }
            return result;
        }

        /// <summary>
        /// 読み取り位置をバイト境界に揃えます。
        /// </summary>
        internal void AlignToByte()
        {
            // Up to 7 unused bits of the current byte are dropped, and Position counts them as
            // passed.
            if (available != consumed)
            {
                Position += available - consumed;
            }
            available = consumed = 0;
            bits = 0u;
        }

        /// <summary>
        /// バイト列をそのまま読み取ります。
        /// </summary>
        internal void ReadBytes(byte[] buffer, int offset, int count)
        {
            // A stream may return fewer bytes than asked, so Read is repeated until count bytes
            // are in. Input that ends inside the stored block is invalid data.
            int read = 0;
            int chunk;
            while (read < count && (chunk = stream.Read(buffer, offset + read, count - read)) > 0)
            {
                read += chunk;
            }
            if (read < count)
            {
                throw new InvalidDataException();
            }
            // Position counts bits, so the bytes read are multiplied by 8.
            Position += read << 3;
        }
    }

    /// <summary>
    /// 展開済みデータを保持する循環バッファです。
    /// </summary>
    private sealed class SlidingWindow
    {
        /// <summary>データを保持する配列です。</summary>
        private byte[] buffer;

        /// <summary>次に書き込む位置です。</summary>
        private int position;

        /// <summary>バッファの大きさです。</summary>
        internal int Size;

        /// <summary>書き込んだ総バイト数です。</summary>
        internal long TotalWritten;

        internal SlidingWindow(int size)
        {
            // Size is the capacity, and position is the next index to write, wrapping to 0.
            Size = size;
            buffer = new byte[size];
        }

        /// <summary>
        /// 1バイト書き込みます。
        /// </summary>
        internal void WriteByte(byte value)
        {
            buffer[position++] = value;
            if (position >= Size)
            {
                position = 0;
            }
            TotalWritten++;
        }

        /// <summary>
        /// バイト列を書き込みます。
        /// </summary>
        internal void Write(byte[] data, int offset, int count)
        {
            TotalWritten = TotalWritten + count;
            // When the data is at least Size bytes, only its last Size bytes are kept, from index
            // 0 on. Position 0 then points at the oldest byte.
            if (count >= Size)
            {
                Array.Copy(data, offset + count - Size, buffer, 0, Size);
                position = 0;
                return;
            }

            // The write wraps at the end. Example: Size 10, position 8 and count 5 put 2 bytes at
            // 8 and 9, 3 bytes at 0 to 2, and leave position at 3.
            if (position + count > Size)
            {
                int first = Size - position;
                int rest = position + count - Size;
                Array.Copy(data, offset, buffer, position, first);
                Array.Copy(data, offset + first, buffer, 0, rest);
                position = rest;
                return;
            }

            Array.Copy(data, offset, buffer, position, count);
            position += count;
            if (position == Size)
            {
                position = 0;
            }
        }

        /// <summary>
        /// 指定距離だけ前から指定長のデータを取り出します。
        /// </summary>
        internal byte[] CopyBack(int distance, int length)
        {
            byte[] result = new byte[length];
            // The start lies before index 0, so it wraps to the end of the array. Example: Size
            // 10, position 3, distance 5 and length 4 give tail 2, which reads buffer 8 and 9 and
            // then buffer 0 and 1.
            if (position < distance)
            {
                int tail = distance - position;
                if (tail >= length)
                {
                    Array.Copy(buffer, Size - tail, result, 0, length);
                    return result;
                }
                Array.Copy(buffer, Size - tail, result, 0, tail);
                Array.Copy(buffer, 0, result, tail, length - tail);
                return result;
            }

            // CopyPending keeps length at or below distance, so this read ends at or before
            // position.
            Array.Copy(buffer, position - distance, result, 0, length);
            return result;
        }
    }
}
