using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace oracle.adf.client.windows.excel.common
{
	// Encapsulates any column grouping and table column boundaries.
	// An AdfdiTable DataSpec can contain column groups and/or column boundaries.
	// This class takes the ColumnForGrouping[] from the DataSpec and
	//  calculates column group info
	//
    public abstract class TableColumnGroupInfo
	{
		private List<int> m_independentColumns;
		private List<ColumnGroup> m_columnGroups;

		public ReadOnlyCollection<int> IndependentColumns
		{
			get { return m_independentColumns.AsReadOnly(); }
		}

		public ReadOnlyCollection<ColumnGroup> ColumnGroups
		{
			get { return m_columnGroups.AsReadOnly(); }
		}

		/// <summary>
		/// Splits the columns into groups and independent columns. A group opens at a start column
		/// and closes at an end column or at the next start column. Example with five columns where
		/// 1 is a start and 3 is an end: groups [1..3], independent columns 0 and 4.
		/// </summary>
		protected void CalculateColumnGroupInfo(ColumnForGrouping[] columns)
		{
			m_columnGroups = new List<ColumnGroup>();
			m_independentColumns = new List<int>();

			ColumnGroup group = null;

			for (int index = 0; index < columns.Length; index++)
			{
				ColumnForGrouping column = columns[index];

				string style = column.GroupHeaderStyleName;
				string label = column.GroupHeaderLabel;
				string tip = column.GroupHeaderTooltip;

				if (group == null)
				{
					//
					// Not in the middle of a ColumnGroup
					//
					if (IsStartColumn(column))
					{
						group = new ColumnGroup(index, index, style, label, tip);
					}
					else
					{
						m_independentColumns.Add(index);
					}
				}
				else if (IsStartColumn(column))
				{
					//
					// We're in the middle of a ColumnGroup, but see another
					// start column, which means we start a new group
					//
					m_columnGroups.Add(group);

					//
					// Add any columns between the end of the last group and this new one
					//
					for (int i = group.EndColumn + 1; i < index; i++)
					{
						m_independentColumns.Add(i);
					}
					group = new ColumnGroup(index, index, style, label, tip);
				}
				else if (IsEndColumn(column))
				{
					//
					// We're in the middle of a ColumnGroup, and see the end of the current
					// group, which means we can save off this group and look for another
					//
					group.EndColumn = index;
					m_columnGroups.Add(group);
					group = null;
				}
			}

			// A group still open when the columns run out is kept, and the columns after its start
			// become independent. Its EndColumn stays at its start column.
			if (group != null)
			{
				for (int i = group.EndColumn + 1; i < columns.Length; i++)
				{
					m_independentColumns.Add(i);
				}
				m_columnGroups.Add(group);
			}
		}

		protected abstract System.Boolean IsStartColumn(ColumnForGrouping column);
		protected abstract System.Boolean IsEndColumn(ColumnForGrouping column);
    }

	// Describes a set of columns that share a common header.
	// The index is with respect to AdfdiTable.s_columns
	//
    public sealed class ColumnGroup
	{
		public string GroupHeaderLabel { get; private set; }

		public string GroupHeaderStyleName { get; private set; }

		public string GroupHeaderTooltip { get; private set; }

		public int StartColumn { get; private set; }

		/// <summary>
		/// EndColumn can be set within the assembly so a group can be closed once its end column is
		/// found.
		/// </summary>
		public int EndColumn { get; internal set; }

        internal ColumnGroup(int start, int end, string style, string label,
                             string tooltip)
		{
			StartColumn = start;
			EndColumn = end;
			GroupHeaderLabel = label;
			GroupHeaderStyleName = style;
			GroupHeaderTooltip = tooltip;
		}
	}

    public sealed class ColumnForGrouping
    {
        public string GroupHeaderLabel { get; set; }

        public string GroupHeaderStyleName { get; set; }

        public string GroupHeaderTooltip { get; set; }

        public string GroupBoundary { get; set; }

        public ColumnForGrouping()
        {
        }
    }
}
