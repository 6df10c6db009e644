using System.Linq;
using System.Windows.Forms;

/// <summary>
/// Colours the entities of a layer: a click on the viewer picks an entity, whose layer becomes the
/// active one and opens the form; a colour chosen there is given to each entity of that layer that
/// has another, one undoable step each.
/// </summary>
internal partial class LayerStartupHost
{
    private LayerEditForm m_form;

    private CadDocumentView view;

    /// <summary>The CAD layer the command started on, found on first use.</summary>
    private CadDocumentView m_view => view ?? (view = CadDocumentView.Find(HostForm));

    protected override void OnLButtonUp(object sender, MouseEventArgs e)
    {
        base.OnLButtonUp(sender, e);
        CADData data = m_view.PickEntity(m_view.GetViewport((Control)sender), e.Location);
        if (data != null)
        {
            m_view.ActiveLayer = data.Layer;
            if (!m_form.Enabled)
            {
                m_form.Enabled = true;
                m_form.UndoClicked += (s, a) => { m_view.Undo(); m_view.UpdateView(); };
                m_form.RedoClicked += (s, a) => { m_view.Redo(); m_view.UpdateView(); };
            }
        }
    }

    private void ApplyChanges()
    {
        System.Drawing.Color color = m_form.Color;
        foreach (CADData entity in m_view.Document.Layers[m_view.ActiveLayer].Data.ToList())
        {
            if (!IsSameColor(entity.Holder.Entity, color))
            {
                EntityReference reference = new EntityReference(new Style(entity.Holder.Reference.Style) { Color = color });
                m_view.PushCommand(new ColorChangeUndo(reference, color, entity));
            }
        }
        m_view.UpdateView();
    }

    private partial class ColorChangeUndo
    {
        private readonly EntityReference m_NewReference;

        private readonly System.Drawing.Color m_NewColor;

        private readonly CADData m_Entity;

        private EntityReference m_OldReference;

        private System.Drawing.Color m_OldColor;

        public bool Invoke()
        {
            m_OldReference = m_Entity.Holder.Reference;
            m_Entity.Holder.Reference = m_NewReference;
            if (m_Entity.Holder.Entity is ColoredEntity colored)
            {
                m_OldColor = m_OldReference.Style.Color;
                colored.Color = m_NewColor;
            }
            return true;
        }
    }
}
