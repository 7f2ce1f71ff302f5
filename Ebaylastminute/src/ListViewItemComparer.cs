using System;
using System.Collections;
using System.Windows;
using System.Windows.Forms;

/// <summary>
/// This class is used to sort list view items. col is the column to sort on.
/// up is the sort order. The sorting is done with the Compare function that compares
/// two items.
/// </summary>
class ListViewItemComparer : System.Collections.IComparer 
{
	private int col;
	private int up;
	
	public ListViewItemComparer() 
	{
		this.col = 0;
		this.up = 1;
	}

	public ListViewItemComparer(int column) 
	{
		this.col = column;
		this.up = 1;
	}
	public ListViewItemComparer(int column, int upOrDown ) 
	{
		this.col = column;
		this.up = upOrDown;
	}
	public int Compare(object x, object y) 
	{
		// Multiplying by up sets the order: 1 sorts ascending, -1 descending, 0 makes all rows
		// equal. Rows without column col throw.
		return(up*String.Compare(((ListViewItem)x).SubItems[col].Text, ((ListViewItem)y).SubItems[col].Text));
	}
}
