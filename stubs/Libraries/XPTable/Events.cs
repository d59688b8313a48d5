// Stand-in for XPTable (XPTable.dll, XPTable.Events): the table's event arguments and handlers.
using System;
using System.Drawing;
using System.Windows.Forms;
using XPTable.Models;

namespace XPTable.Events
{
    public delegate void CellMouseEventHandler(object sender, CellMouseEventArgs e);

    public delegate void CellButtonEventHandler(object sender, CellButtonEventArgs e);

    public delegate void SelectionEventHandler(object sender, SelectionEventArgs e);

    public class CellEventArgsBase : EventArgs
    {
        public CellEventArgsBase(Cell cell, int column, int row)
        {
            Cell = cell;
            Column = column;
            Row = row;
        }

        public Cell Cell { get; }

        /// <summary>Column index in the ColumnModel.</summary>
        public int Column { get; }

        /// <summary>Row index in TableModel.Rows.</summary>
        public int Row { get; }
    }

    public class CellMouseEventArgs : CellEventArgsBase
    {
        public CellMouseEventArgs(Cell cell, int column, int row, Rectangle cellRect, MouseEventArgs mouse)
            : base(cell, column, row)
        {
            CellRect = cellRect;
            Button = mouse?.Button ?? MouseButtons.None;
            X = mouse?.X ?? 0;
            Y = mouse?.Y ?? 0;
        }

        public Rectangle CellRect { get; }

        public MouseButtons Button { get; }

        public int X { get; }

        public int Y { get; }
    }

    public class CellButtonEventArgs : CellEventArgsBase
    {
        public CellButtonEventArgs(Cell cell, int column, int row)
            : base(cell, column, row)
        {
        }
    }

    public class SelectionEventArgs : EventArgs
    {
        public SelectionEventArgs(int[] oldSelectedIndicies, int[] newSelectedIndicies)
        {
            OldSelectedIndicies = oldSelectedIndicies;
            NewSelectedIndicies = newSelectedIndicies;
        }

        public int[] OldSelectedIndicies { get; }

        public int[] NewSelectedIndicies { get; }
    }
}
