/*
 * Command registered under its own class name. On start it opens a LayerEditForm if the view has
 * visible layer data, or shows a warning and exits. The form opens disabled, and each ValueChanged
 * applies the changes. A nested undo command restores an entity's old reference and colour.
 */
using System;
using System.Drawing;
using MbpCad.Properties;

[MethodChecker]
internal partial class LayerStartupHost : CommandBase
{
	[MethodChecker]
	public static void RegisterStartupHost(CommandRegistry registry)
	{
		registry.Register(nameof(LayerStartupHost), typeof(LayerStartupHost), Array.Empty<object>());
	}

	protected override void OnStart()
	{
		base.OnStart();
		if (m_view.HasVisibleEntities())
		{
			base.ShowForm(() => new LayerEditForm());
			// The form is read back from CommandForm after ShowForm; the as-cast gives null if it
			// is not a LayerEditForm.
			m_form = base.CommandForm as LayerEditForm;
			m_form.Enabled = false;
			m_form.ValueChanged += new EventHandler(OnValueChanged);
		}
		else
		{
			string[] messages = new string[] { Resources.bcc };
			MessageHelper.ShowWarning(messages);
			this.Exit(false);
		}
	}

	private bool IsSameColor(CadEntity entity, Color color)
	{
		if (entity is ColoredEntity colored)
		{
			return colored.Color == color;
		}
		// An entity that is not a ColoredEntity counts as matching any colour.
		return true;
	}

	private void OnValueChanged(object sender, EventArgs e)
	{
		ApplyChanges();
	}

	private partial class ColorChangeUndo : IUndoCommand
	{
		internal ColorChangeUndo(EntityReference reference, Color color, CADData entity)
		{
			m_NewReference = reference;
			m_NewColor = color;
			m_Entity = entity;
		}

		public void Undo()
		{
			// The old reference is restored first, and then the old colour is set on whatever
			// entity the holder exposes afterwards. A non-coloured entity gets only the reference
			// back.
			m_Entity.Holder.Reference = m_OldReference;
			if (m_Entity.Holder.Entity is ColoredEntity colored)
			{
				colored.Color = m_OldColor;
			}
		}

		public void Redo()
		{
			Invoke();
		}
	}
}
