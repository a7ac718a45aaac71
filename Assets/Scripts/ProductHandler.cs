/*
 * Callback signature receiving a single Unity IAP Product and returning nothing.
 */
using UnityEngine.Purchasing;

public delegate void ProductHandler (Product product);
