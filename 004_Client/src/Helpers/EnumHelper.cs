namespace Client.Helpers
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Daldevel.RemoteDesktopManager.Managers;
    using Gtk;

    /// <summary>
    /// Fills and reads combo boxes over enums. The combo's model is a list store of two columns:
    /// the text shown (column 0) and the enum value (column 1). Texts come from
    /// <see cref="LocalizationManager.GetEnumText{T}"/> unless a label is given for a value.
    /// </summary>
    public static class EnumHelper
    {
        private const int TextColumn = 0;
        private const int ValueColumn = 1;

        /// <summary>
        /// Runs the action on each value of the enum, in declaration order, except the skipped
        /// ones. Values that share a number are visited once.
        /// </summary>
        public static void EachValue<T>(Action<T> action, params T[] skip) where T : struct, Enum
        {
            foreach (var value in Values<T>().Where(value => skip == null || !skip.Contains(value)))
            {
                action(value);
            }
        }

        /// <summary>
        /// Runs the action on each value of the enum with its text.
        /// </summary>
        public static void EachLocalizedValue<T>(Action<T, string> action) where T : struct, Enum
        {
            EachValue<T>(value => action(value, LocalizationManager.GetEnumText(value)));
        }

        /// <summary>
        /// Appends a row for each value of the enum but the excluded ones to the combo's model
        /// and makes the first value the selector accepts the active row.
        /// </summary>
        public static void PopulateLocalized<T>(this ComboBox comboBox, Func<T, bool> selector, T[] exclude = null, Dictionary<T, string> labels = null) where T : struct, Enum
        {
            PopulateLocalizedFromList(comboBox, Values<T>(), selector, exclude, labels);
        }

        /// <summary>
        /// Appends a row for each of the given values but the excluded ones to the combo's model
        /// and makes the first value the selector accepts the active row.
        /// </summary>
        public static void PopulateLocalizedFromList<T>(this ComboBox comboBox, T[] values, Func<T, bool> selector, T[] exclude = null, Dictionary<T, string> labels = null) where T : struct, Enum
        {
            var store = (ListStore)comboBox.Model;
            var selected = false;
            foreach (var value in values.Where(value => exclude == null || !exclude.Contains(value)))
            {
                var text = labels != null && labels.TryGetValue(value, out var label) ? label : LocalizationManager.GetEnumText(value);
                var iter = store.AppendValues(text, value);
                if (!selected && selector != null && selector(value))
                {
                    comboBox.SetActiveIter(iter);
                    selected = true;
                }
            }
        }

        /// <summary>
        /// Makes the first row whose value the selector accepts the active row; nothing changes
        /// when no row matches.
        /// </summary>
        public static void SetValue<T>(this ComboBox comboBox, Func<T, bool> selector, int column = ValueColumn)
        {
            if (FindRow(comboBox, selector, column, out var iter))
            {
                comboBox.SetActiveIter(iter);
            }
        }

        /// <summary>
        /// Sets the text shown for the first row whose value the selector accepts.
        /// </summary>
        public static void SetItemText<T>(this ComboBox comboBox, Func<T, bool> selector, string text)
        {
            if (FindRow(comboBox, selector, ValueColumn, out var iter))
            {
                comboBox.Model.SetValue(iter, TextColumn, text);
            }
        }

        private static bool FindRow<T>(ComboBox comboBox, Func<T, bool> selector, int column, out TreeIter found)
        {
            var model = comboBox.Model;
            if (model.GetIterFirst(out var iter))
            {
                do
                {
                    if (model.GetValue(iter, column) is T value && selector(value))
                    {
                        found = iter;
                        return true;
                    }
                }
                while (model.IterNext(ref iter));
            }

            found = TreeIter.Zero;
            return false;
        }

        private static T[] Values<T>() where T : struct, Enum
        {
            return Enum.GetValues<T>().Distinct().ToArray();
        }
    }
}
