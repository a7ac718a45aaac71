/*
 * Callback signature for a failed Unity IAP purchase, along with its failure reason.
 */
using UnityEngine.Purchasing;

public delegate void ProductErrorHandler(Product product, PurchaseFailureReason reason);
