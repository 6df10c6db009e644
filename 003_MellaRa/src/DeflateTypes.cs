/// <summary>
/// 符号表の1項目です。
/// </summary>
internal struct CodeEntry
{
    /// <summary>付加ビット数です。</summary>
    public int ExtraBits;

    /// <summary>値です。</summary>
    public int Value;
}

/// <summary>
/// ハフマン木の節点です。
/// </summary>
internal sealed class HuffmanNode
{
    /// <summary>葉であるかどうかです。</summary>
    internal bool IsLeaf;

    /// <summary>葉が表す記号です。</summary>
    internal ushort Symbol;

    /// <summary>ビット0側の子です。</summary>
    internal HuffmanNode Left;

    /// <summary>ビット1側の子です。</summary>
    internal HuffmanNode Right;
}

/// <summary>
/// リテラル/長さ符号と距離符号のハフマン木の組です。
/// </summary>
internal sealed class CodeTrees
{
    /// <summary>リテラル/長さ符号の木の根です。</summary>
    internal HuffmanNode LiteralRoot;

    /// <summary>距離符号の木の根です。</summary>
    internal HuffmanNode DistanceRoot;
}
