// A small working replacement for the ObjectListView control, which is not served here. It is a
// ListView in Details view that shows, for each object given to SetObjects, the value of each
// column's AspectName property. Only the members that Mobsu's FormMain uses are here.
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace BrightIdeasSoftware
{
    public class ObjectListView : ListView, ISupportInitialize
    {
        public ObjectListView()
        {
            View = View.Details;
        }

        public List<OLVColumn> AllColumns { get; } = new List<OLVColumn>();
        public bool SortGroupItemsByPrimaryColumn { get; set; }

        public void SetObjects(IEnumerable objects)
        {
            Items.Clear();
            foreach (object o in objects)
            {
                OLVListItem item = new OLVListItem(o);
                Fill(item);
                Items.Add(item);
            }
        }

        public void ClearObjects()
        {
            Items.Clear();
        }

        // Re-reads the values of those shown objects that are in the list.
        public void RefreshObjects(IList objects)
        {
            foreach (OLVListItem item in Items)
            {
                if (objects.Contains(item.RowObject))
                {
                    Fill(item);
                }
            }
        }

        public OLVListItem GetItem(int index)
        {
            return (OLVListItem) Items[index];
        }

        void ISupportInitialize.BeginInit()
        {
        }

        void ISupportInitialize.EndInit()
        {
        }

        // The first column's value is the item's text (sub-item 0), the others its sub-items.
        private void Fill(OLVListItem item)
        {
            for (int i = 0; i < Columns.Count; i++)
            {
                object value = item.RowObject.GetType().GetProperty(((OLVColumn) Columns[i]).AspectName).GetValue(item.RowObject, null);
                string text = value == null ? "" : value.ToString();
                if (i < item.SubItems.Count)
                {
                    item.SubItems[i].Text = text;
                }
                else
                {
                    item.SubItems.Add(text);
                }
            }
        }
    }

    public class OLVColumn : ColumnHeader
    {
        public string AspectName { get; set; }
        public Rectangle? CellPadding { get; set; }
    }

    public class OLVListItem : ListViewItem
    {
        public OLVListItem(object rowObject)
        {
            RowObject = rowObject;
        }

        public object RowObject { get; }
    }
}
