using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace valdaNia.WinUI.Common
{
    /// <summary>
    /// A panel that binds the radio buttons placed on it to one property of a data source: the
    /// button whose Tag equals the property's value is checked, and checking a button writes its Tag
    /// (converted to the property's type) back to the property and raises RadioSelectionChanged.
    /// A button whose Tag does not convert changes nothing on the data source.
    /// </summary>
    public class RadioPanel : Panel
    {
        private object dataSource;
        private string valueMember;
        private bool updating;

        /// <summary>
        /// Raised after a radio button on the panel becomes checked.
        /// </summary>
        public event EventHandler<RadioSelectionChangedEventArgs> RadioSelectionChanged;

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public object DataSource
        {
            get { return dataSource; }
            set
            {
                dataSource = value;
                ReadValue();
            }
        }

        /// <summary>
        /// Name of the data source's property the buttons stand for.
        /// </summary>
        public string ValueMember
        {
            get { return valueMember; }
            set
            {
                valueMember = value;
                ReadValue();
            }
        }

        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);
            if (e.Control is RadioButton radioButton)
                radioButton.CheckedChanged += OnRadioCheckedChanged;
        }

        protected override void OnControlRemoved(ControlEventArgs e)
        {
            if (e.Control is RadioButton radioButton)
                radioButton.CheckedChanged -= OnRadioCheckedChanged;
            base.OnControlRemoved(e);
        }

        private PropertyInfo GetValueProperty()
        {
            if (dataSource == null || string.IsNullOrEmpty(valueMember))
                return null;
            return dataSource.GetType().GetProperty(valueMember, BindingFlags.Public | BindingFlags.Instance);
        }

        /// <summary>
        /// Checks the button whose Tag matches the data source's current value.
        /// </summary>
        private void ReadValue()
        {
            PropertyInfo property = GetValueProperty();
            if (property == null)
                return;

            string current = Convert.ToString(property.GetValue(dataSource, null));
            RadioButton match = Controls.OfType<RadioButton>().FirstOrDefault(
                rb => string.Equals(Convert.ToString(rb.Tag), current, StringComparison.OrdinalIgnoreCase));
            if (match == null)
                return;

            updating = true;
            try
            {
                match.Checked = true;
            }
            finally
            {
                updating = false;
            }
        }

        private void OnRadioCheckedChanged(object sender, EventArgs e)
        {
            var radioButton = (RadioButton)sender;
            if (!radioButton.Checked)
                return;

            if (!updating)
                WriteValue(radioButton);

            RadioSelectionChanged?.Invoke(this, new RadioSelectionChangedEventArgs(radioButton));
        }

        private void WriteValue(RadioButton radioButton)
        {
            PropertyInfo property = GetValueProperty();
            if (property == null || !property.CanWrite || radioButton.Tag == null)
                return;

            object value;
            try
            {
                value = property.PropertyType.IsEnum
                    ? Enum.Parse(property.PropertyType, Convert.ToString(radioButton.Tag), true)
                    : TypeDescriptor.GetConverter(property.PropertyType).ConvertFrom(radioButton.Tag);
            }
            catch (Exception)
            {
                return;
            }
            property.SetValue(dataSource, value, null);
        }
    }
}
