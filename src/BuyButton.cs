/*
 * Shows the price of product pid and forwards a purchase of it to the store manager singleton,
 * passing on the listener given to Setting.
 */
using UnityEngine;

public class BuyButton: MonoBehaviour
{
	public tk2dTextMesh tm;
	public string pid;
	private System.Action<string> m_listener;
	public void Setting(string pid, System.Action<string> listener)
	{
		this.pid = pid;
		m_listener = listener;
		var pInfo = GameSingleton<BelraTroManager>.instance.GetProductInfo(pid);
		// If no product info is found, the label keeps its previous text.
		if(pInfo != null)
		{
			tm.text = pInfo.price;
		}
	}

	private void Buy()
	{
		GameSingleton<BelraTroManager>.instance.BuyItem(pid, string.Empty, m_listener);
	}
}
