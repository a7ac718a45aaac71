/*
 * Product callback signature that also receives a fast-travel flag.
 */
using UnityEngine.Purchasing;

public delegate void ProductHandlerConsumable (Product product, bool fastTravel);
