/*
 * Dictionary-backed lazy cache: Get fills a missing key by calling the subclass's FillCacheForKey
 * once and stores the result, null included, for later calls.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class SimpleCache<K, T> : Dictionary<K, T>  {

    public SimpleCache() : base() {
        Reset();
    }

	public void Reset() {        
		Clear ();
	}

    public abstract T FillCacheForKey(K key);

	public T Get(K key) {
        if (!ContainsKey(key))
            this[key] = FillCacheForKey(key);

		return this[key];
	}
}
