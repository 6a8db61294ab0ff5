using UnityEngine;
using System;

/// <summary>
/// Pays a shop id through the channel's store component, which adds its SDK call to _pay and answers
/// through onPaid: 0 paid, 1 failed.
/// </summary>
public class LocalStore : Singleton<LocalStore>
{
	public static Action<string> _pay;
	public static Action<string> _cancelPay;
	public static Action<int> onPaid;

	public void Pay(string id, Action<int> callback)
	{
		onPaid = callback;
		_pay(id);
	}
}
