/*
 * Lets the user see or change a connection's type. When changing is not allowed or is disabled, it
 * shows a single entry with an image, radio button and label. Otherwise it shows one radio-button
 * row per descriptor from LoadDescriptors, all in one group. Selecting a row forwards its
 * descriptor through the SelectedChanged callback, and CurrentTypeDescriptor reads back whichever
 * row is active.
 */
using Client.Helpers;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.Utils;
using System;
using System.Linq;
using DrawingImage = Daldevel.Drawing.Image;

namespace Client.Views.Connections
{
    public class TypeDescriptorSelectionView : Gtk.ScrolledWindow, ITypeDescriptorSelection
    {
        [Gtk.Builder.Object] private readonly Gtk.Box boxSelected;
        [Gtk.Builder.Object] private readonly Gtk.Box boxDescriptors;
        [Gtk.Builder.Object] private readonly Gtk.Image image;
        [Gtk.Builder.Object] private readonly Gtk.RadioButton rbSelected;
        [Gtk.Builder.Object] private readonly Gtk.Label lblText;

        public TypeDescriptorSelectionView() : this(Helpers.BuilderHelper.CreateBuilder())
        {
        }

        public Action<object, EventArgs> SelectedChanged { get; set; }
        public Gtk.Widget FrameUserControl { get; set; }

        private bool disableChangeTypes;
        private bool allowChangeType;
        private ITypeDescriptor connectionTypeDescriptor;
        
        /// <summary>
        /// Setting this reruns SetControlStates, so the visible box changes at once.
        /// </summary>
        public bool AllowChangeType
        {
            get
            {
                return this.allowChangeType;
            }
            set
            {
                this.allowChangeType = value;
                this.SetControlStates();
            }
        }
        /// <summary>
        /// Setting this reruns SetControlStates, which also changes whether the single radio button
        /// can be used.
        /// </summary>
        public bool DisableChangeTypes
        {
            get
            {
                return this.disableChangeTypes;
            }
            set
            {
                this.disableChangeTypes = value;
                this.SetControlStates();
            }
        }

        /// <summary>
        /// Converts between the drawing image type and the Gtk image's pixbuf on each get and set.
        /// </summary>
        public DrawingImage Image 
        {
            get
            {
                return (DrawingImage)this.image.Pixbuf;
            }
            set
            {
                this.image.Pixbuf = (Gdk.Pixbuf)value;
            }
        }
        
        public bool Selected
        {
            get 
            {
                return this.rbSelected.Active;
            }
            set
            {
                this.rbSelected.Active = value;
            }
        }

         public int SubMode { get; set; }

        public string Text
        {
            get
            {
                return this.lblText.Text;
            }
            set
            {
                this.lblText.Text = value;
            }
        }

        /// <summary>
        /// The descriptor that LoadDescriptors preselects, so set it before loading.
        /// </summary>
        public ITypeDescriptor TypeDescriptor { get; set; }

        /// <summary>
        /// Descriptor of the first active entry row, or null when none is active or no rows were
        /// loaded.
        /// </summary>
        public IConnectionTypeDescriptor CurrentTypeDescriptor
        {
            get
            {
                return this.boxDescriptors.Children.OfType<TypeDescriptorEntry>().FirstOrDefault((TypeDescriptorEntry entry) =>
                {
                    return entry.Selected;
                })?.Descriptor;
            }
        }

        private TypeDescriptorSelectionView(Gtk.Builder builder) : base(builder.GetRawOwnedObject("MainWidget"))
        {
            builder.Autoconnect(this);
            Helpers.BuilderHelper.Translate(this);
        }

        /// <summary>
        /// The two boxes are always shown opposite each other: boxSelected appears when changing is
        /// not allowed or is disabled, and boxDescriptors otherwise.
        /// </summary>
        public void SetControlStates()
        {
            this.boxSelected.Visible = !this.AllowChangeType || this.DisableChangeTypes;
            this.rbSelected.Sensitive = !this.DisableChangeTypes;
            this.boxDescriptors.Visible = !this.boxSelected.Visible;
        }

        /// <summary>
        /// An empty array turns AllowChangeType off, which shows the single entry instead.
        /// Otherwise each descriptor gets an entry joined to the first entry's radio group, and the
        /// entry equal to TypeDescriptor is selected.
        /// </summary>
        public void LoadDescriptors(IConnectionTypeDescriptor[] descriptors)
        {
            if (descriptors.IsEmpty())
            {
                this.AllowChangeType = false;
                return;
            }
            Gtk.RadioButton radioButton = null;
            for(int i = 0; i < descriptors.Length; i++)
            {
                TypeDescriptorEntry typeDescriptorEntry = new TypeDescriptorEntry(descriptors[i]);

                if (i == 0)
                {
                    radioButton = typeDescriptorEntry.RadioButton;
                }
                else
                {
                    typeDescriptorEntry.RadioButton.JoinGroup(radioButton);
                }

                // The handler is attached before Selected is set, so the preselection itself can
                // go through OnSelectedChanged.
                typeDescriptorEntry.RadioButton.Toggled += (sender, args) => OnSelectedChanged(typeDescriptorEntry, args);
                typeDescriptorEntry.Selected = descriptors[i] == this.TypeDescriptor;

                this.boxDescriptors.Add(typeDescriptorEntry);
            }
        }

        /// <summary>
        /// Toggled fires for the button that turns off as well as the one that turns on. Only the
        /// newly active entry is forwarded, with its descriptor as the sender.
        /// </summary>
        private void OnSelectedChanged(object sender, EventArgs args)
        {
            if (!(sender is TypeDescriptorEntry entry) || !entry.Selected)
            {
                return;
            }
            this.SelectedChanged?.Invoke(entry.Descriptor, args);
        }

        /// <summary>
        /// One row: the descriptor's small image next to a radio button labelled with its name. A
        /// null descriptor leaves an empty, hidden box with no radio button.
        /// </summary>
        private class TypeDescriptorEntry : Gtk.Box
        {
            public TypeDescriptorEntry(IConnectionTypeDescriptor descriptor) : base(Gtk.Orientation.Horizontal, 5)
            {
                if (descriptor == null)
                {
                    return;
                }
                this.Visible = true;
                this.Descriptor = descriptor;
                this.RadioButton = new Gtk.RadioButton(descriptor.Name) { Visible = true };
                this.Add(new Gtk.Image((Gdk.Pixbuf)descriptor.DefaultSmallImage) { Visible = true });
                this.Add(this.RadioButton);
            }

            public IConnectionTypeDescriptor Descriptor { get; }

            public Gtk.RadioButton RadioButton { get; }

            public bool Selected
            {
                get
                {
                    return this.RadioButton.Active;
                }
                set
                {
                    this.RadioButton.Active = value;
                }
            }
        }
    }
}
