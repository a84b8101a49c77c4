/*
 * Collection editor for table columns that builds new ReadOnlyColumn or TableColumn entries
 * through their CompDefInit.New constructors. Any other item type throws
 * ArgumentOutOfRangeException.
 */
using System;
using oracle.adf.client.windows.common.ui;
using oracle.adf.client.windows.common_internal.design;

namespace oracle.adf.client.windows.excel.common.compdef.design
{
    internal sealed class ColumnArrayEditor : AdfdiArrayEditor
    {
        public ColumnArrayEditor(Type type)
            : base(type)
        { }

        protected override object CreateInstance(Type itemType)
        {
            if (itemType == typeof(ReadOnlyColumn))
            {
                return new ReadOnlyColumn(CompDefInit.New);
            }
            else if (itemType == typeof(TableColumn))
            {
                return new TableColumn(CompDefInit.New);
            }
            else
            {
                // The exception carries the rejected type as its actual value, with an empty
                // message.
                throw new ArgumentOutOfRangeException("itemType", itemType, string.Empty);
            }
        }
    }
}
