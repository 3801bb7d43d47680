using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace TelterexControls
{
    /// <summary>
    /// Where a row stands: its category and its index among that category's rows.
    /// </summary>
    public class CategoryListPosition
    {
        private int m_Category;
        private int m_Index;

        public CategoryListPosition(int _Category, int _Index)
        {
            m_Category = _Category;
            m_Index = _Index;
        }

        public int Category
        {
            get { return m_Category; }
        }

        public int Index
        {
            get { return m_Index; }
        }
    }

    /// <summary>
    /// One category of a CategoryList: its header row (drawn with the header image) and the rows
    /// under it, in the order they were added.
    /// </summary>
    public class Category
    {
        internal ListViewItem m_Header;
        internal Image m_HeaderImage;
        internal List<ListViewItem> m_Items = new List<ListViewItem>();

        internal Category(string _Name, Image _HeaderImage)
        {
            m_Header = new ListViewItem(new string[] { string.Empty, _Name });
            m_Header.Tag = this;
            m_HeaderImage = _HeaderImage;
        }
    }

    /// <summary>
    /// A details list whose rows stand under category header rows. Categories are numbered in the
    /// order AddCategory added them; Count, the indexers and the searches see the rows, never the
    /// headers. A picture header with a text label lies over the column header.
    /// </summary>
    public class CategoryList : ListView
    {
        private List<Category> m_Categories = new List<Category>();
        private PictureBox m_PicBoxHeader = new PictureBox();
        private TransparentLabel m_LblHeaderTxt = new TransparentLabel();
        private bool m_Clearing = false;

        public CategoryList()
        {
            View = View.Details;
            MultiSelect = false;
            HideSelection = false;
            OwnerDraw = true;
            m_PicBoxHeader.SizeMode = PictureBoxSizeMode.StretchImage;
            m_LblHeaderTxt.Dock = DockStyle.Fill;
            m_PicBoxHeader.Controls.Add(m_LblHeaderTxt);
            Controls.Add(m_PicBoxHeader);
        }

        public void AddCategory(string _Name, Image _HeaderImage)
        {
            Category cat = new Category(_Name, _HeaderImage);
            m_Categories.Add(cat);
            Items.Add(cat.m_Header);
        }

        public void AddColumn(ColumnHeader _Header)
        {
            Columns.Add(_Header);
        }

        /// <summary>
        /// Puts the row last under its category.
        /// </summary>
        public void Add(int _Category, ListViewItem _Item)
        {
            Category cat = m_Categories[_Category];
            Items.Insert(cat.m_Header.Index + 1 + cat.m_Items.Count, _Item);
            cat.m_Items.Add(_Item);
        }

        /// <summary>
        /// Removes every row and keeps the columns and the category headers.
        /// </summary>
        public new void Clear()
        {
            m_Clearing = true;
            foreach (Category cat in m_Categories)
            {
                foreach (ListViewItem item in cat.m_Items)
                {
                    Items.Remove(item);
                }
                cat.m_Items.Clear();
            }
            m_Clearing = false;
        }

        /// <summary>
        /// Taking the rows out tells of no change of selection, as on the device, so the owner
        /// can put the selected row back.
        /// </summary>
        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            if (!m_Clearing)
            {
                base.OnSelectedIndexChanged(e);
            }
        }

        public int Count
        {
            get
            {
                int count = 0;
                foreach (Category cat in m_Categories)
                {
                    count += cat.m_Items.Count;
                }
                return count;
            }
        }

        public Category this[int _Category]
        {
            get { return m_Categories[_Category]; }
        }

        public ListViewItem this[int _Category, int _Index]
        {
            get { return m_Categories[_Category].m_Items[_Index]; }
        }

        /// <summary>
        /// Returns null for a row that is not in the list.
        /// </summary>
        public CategoryListPosition GetPosition(ListViewItem _Item)
        {
            for (int i = 0; i < m_Categories.Count; i++)
            {
                int index = m_Categories[i].m_Items.IndexOf(_Item);
                if (index >= 0)
                {
                    return new CategoryListPosition(i, index);
                }
            }
            return null;
        }

        /// <summary>
        /// The selected row, or null when nothing or a header is selected.
        /// </summary>
        public ListViewItem SelectedItem
        {
            get
            {
                if (SelectedItems.Count == 0 || SelectedItems[0].Tag is Category)
                {
                    return null;
                }
                return SelectedItems[0];
            }
        }

        /// <summary>
        /// The first row of the first category that has one.
        /// </summary>
        public ListViewItem GetFirstAvailableItem()
        {
            foreach (Category cat in m_Categories)
            {
                if (cat.m_Items.Count > 0)
                {
                    return cat.m_Items[0];
                }
            }
            return null;
        }

        /// <summary>
        /// The first row, in list order, whose column _Column reads _Text.
        /// </summary>
        public ListViewItem FindFirstMatch(int _Column, string _Text)
        {
            foreach (Category cat in m_Categories)
            {
                foreach (ListViewItem item in cat.m_Items)
                {
                    if (item.SubItems.Count > _Column && item.SubItems[_Column].Text == _Text)
                    {
                        return item;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Stretches the picture header over the width of the list.
        /// </summary>
        public void DoResize()
        {
            m_PicBoxHeader.Bounds = new Rectangle(0, 0, ClientSize.Width, m_PicBoxHeader.Height);
            m_PicBoxHeader.BringToFront();
        }

        public PictureBox PicBoxHeader
        {
            get { return m_PicBoxHeader; }
        }

        public TransparentLabel LblHeaderTxt
        {
            get { return m_LblHeaderTxt; }
            set
            {
                m_PicBoxHeader.Controls.Remove(m_LblHeaderTxt);
                m_LblHeaderTxt = value;
                m_PicBoxHeader.Controls.Add(m_LblHeaderTxt);
            }
        }

        /// <summary>
        /// The menu shown on the rows.
        /// </summary>
        public ContextMenu ItemMenu
        {
            get { return ContextMenu; }
            set { ContextMenu = value; }
        }

        protected override void OnDrawColumnHeader(DrawListViewColumnHeaderEventArgs e)
        {
            e.DrawDefault = true;
        }

        /// <summary>
        /// A header row is its image with the category name over it; rows draw as usual.
        /// </summary>
        protected override void OnDrawItem(DrawListViewItemEventArgs e)
        {
            Category cat = e.Item.Tag as Category;
            if (cat == null)
            {
                e.DrawDefault = true;
                return;
            }
            e.Graphics.FillRectangle(Brushes.Silver, e.Bounds);
            if (cat.m_HeaderImage != null)
            {
                e.Graphics.DrawImage(cat.m_HeaderImage, e.Bounds);
            }
            using (Font bold = new Font(Font, FontStyle.Bold))
            {
                e.Graphics.DrawString(e.Item.SubItems[1].Text, bold, Brushes.Black, e.Bounds.X + 2, e.Bounds.Y + 1);
            }
        }

        protected override void OnDrawSubItem(DrawListViewSubItemEventArgs e)
        {
            e.DrawDefault = !(e.Item.Tag is Category);
        }
    }
}
