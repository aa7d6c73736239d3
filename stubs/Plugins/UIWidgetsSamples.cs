// Stand-in for the UIWidgets samples' list items that src/ uses: a component shows its item's data.
using UnityEngine;
using UnityEngine.UI;

namespace UIWidgetsSamples
{
	public class ListViewImagesItem
	{
		public string Url;
		public float Height;
	}

	/// <summary>An image row: SetData keeps the item and names the image after its URL.</summary>
	public class ListViewImagesComponent : MonoBehaviour
	{
		public Image Image;
		public bool isCycleImage;
		public ListViewImagesItem Item { get; private set; }
		public void SetData(ListViewImagesItem item)
		{
			Item = item;
			if (Image != null) Image.sprite = Resources.Load<Sprite>(item.Url ?? "");
		}
	}
}
