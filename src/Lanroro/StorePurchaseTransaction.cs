using System;
using UnityEngine;

namespace Lanroro {
  /// <summary>
  /// A purchase sent to the app store. The store answers this transaction's object, which calls back
  /// and goes away; either callback may be null.
  /// </summary>
  public class StorePurchaseTransaction : MonoBehaviour {
    static private int count = 0;
    private Action onSuccess;
    private Action onFail;

    static public StorePurchaseTransaction NewTransaction(String productId, Action onSuccess, Action onFail) {
      var transaction = Create<StorePurchaseTransaction>(onSuccess, onFail);
      iOSWrapper.Store_Purchase(transaction.name, productId);
      return transaction;
    }

    static protected T Create<T>(Action onSuccess, Action onFail) where T : StorePurchaseTransaction {
      var transaction = new GameObject(typeof(T).Name + (++count)).AddComponent<T>();
      transaction.onSuccess = onSuccess;
      transaction.onFail = onFail;
      return transaction;
    }

    void OnTransactionSucceeded(String productId) {
      Debug.Log("Transaction succeeded: " + productId);
      if (onSuccess != null) onSuccess();
      Destroy(gameObject);
    }

    void OnTransactionFailed(String error) {
      Debug.Log("Transaction failed: " + error);
      if (onFail != null) onFail();
      Destroy(gameObject);
    }
  }
}
