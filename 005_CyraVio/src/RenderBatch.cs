/// <summary>
/// One run of GL primitives that PrimitiveBatch collects and draws in order.
/// </summary>
internal interface RenderBatch
{
    /// <summary>Frees the vertex buffer.</summary>
    void ReleaseBuffers();

    /// <summary>Trims the buffer once the batch is closed.</summary>
    void ResizeBuffer();

    void Draw(GdiRenderer renderer, PrimitiveBatch batch);
}
