/*
 * Holds a manager reference and column and row indices, each defaulting to -1.
 */
using UnityEngine;

public class Monkey_ClickableItem : MonoBehaviour
{
	public MonoBehaviour GameManager;
	public int ColumnIndex = -1;
	public int RowIndex = -1;

    public void ProcessClick()
	{
	}
}
