using System.Collections.Generic;

/**
 * 키로 찾거나 차례로 돌려 쓰는 오브젝트 풀. <br />
 * Next는 넣은 순서대로 하나씩 내주고, 끝에 닿으면 처음으로 돌아간다.
 */
public class KpPool<TKey, TValue> {
	private Dictionary<TKey, TValue> table = new Dictionary<TKey, TValue>();
	private List<TValue> values = new List<TValue>();
	private int nextIdx = 0;

	public int Count {
		get {
			return values.Count;
		}
	}

	/// <summary>
	/// Adding an existing key replaces its value in place, keeping its turn.
	/// </summary>
	public void Add(TKey key, TValue value) {
		TValue old;
		if (table.TryGetValue(key, out old)) {
			values[values.IndexOf(old)] = value;
		}
		else {
			values.Add(value);
		}
		table[key] = value;
	}

	public bool ContainsKey(TKey key) {
		return table.ContainsKey(key);
	}

	/// <summary>
	/// An unknown key gives the default value (null for objects).
	/// </summary>
	public TValue Get(TKey key) {
		TValue value;
		table.TryGetValue(key, out value);
		return value;
	}

	/// <summary>
	/// Round robin: with 3 values, calls give 0, 1, 2, 0, ... An empty pool gives the default value.
	/// </summary>
	public TValue Next() {
		if (values.Count == 0) {
			return default(TValue);
		}
		if (nextIdx >= values.Count) {
			nextIdx = 0;
		}
		TValue value = values[nextIdx];
		nextIdx = (nextIdx + 1) % values.Count;
		return value;
	}
}
