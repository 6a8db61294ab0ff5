using UnityEngine;

/// <summary>
/// An item's button on the playfield: the count it shows, and a buy button shown until play starts.
/// </summary>
public class ItemButton : MonoBehaviour
{
	public tk2dTextMesh numText;
	public GameObject buyButton;
	public bool startUse;
	private int _number;

	public int number
	{
		set
		{
			_number = value;
			numText.text = string.Format("{0}", value);
			Refresh();
		}
		get
		{
			return _number;
		}
	}

	public bool CanUse()
	{
		return number > 0;
	}

	public virtual void UseItem()
	{
	}

	public virtual void Refresh()
	{
	}

	public virtual void ShowBuyButton()
	{
		startUse = false;
		buyButton.SetActive(true);
		Refresh();
	}

	public virtual void HideBuyButton()
	{
		buyButton.SetActive(false);
		startUse = true;
		Refresh();
	}
}
