using System;

namespace Lanroro {
  /// <summary>
  /// A restore of earlier purchases, answered as a purchase is.
  /// </summary>
  public class StoreRestoreTransaction : StorePurchaseTransaction {
    static public StoreRestoreTransaction NewTransaction(Action onSuccess, Action onFail) {
      var transaction = Create<StoreRestoreTransaction>(onSuccess, onFail);
      iOSWrapper.Store_Restore(transaction.name);
      return transaction;
    }
  }
}
