/*
 * Tracks objects by last use with two maps kept in step, object to sequence and sequence to
 * object. Each Add or MarkUsed takes the next value of a rising counter, so the smallest sequence
 * marks the least recently used object, which Add evicts and returns once Count exceeds maxSize. A
 * ReaderWriterLock guards the public operations, though the enumerator reads seqToObjectsMap
 * without it.
 */
using System;
using System.Collections;
using DalvaLor.Collections;
using System.Threading;

namespace DalvaLor.Collections {
	[Serializable]
	public class MruList : ICollection {
		public MruList() : this(int.MaxValue) { }

		/// <summary>
		/// For when there are only ever n things in the list
		/// </summary>
		public MruList(int maxSize) {
			this.maxSize = maxSize;
			this.rwLock = new ReaderWriterLock();
		}

		private Map objectsToSeqMap = new Map();
		private Map seqToObjectsMap = new Map();
		private int usageSeq = 0;
		private ReaderWriterLock rwLock;
		private int maxSize;
	
		public object Add(object obj) {
			object retVal = null;
			rwLock.AcquireWriterLock(-1);
			try {
				// SetSeqToObj must run before SetObjToSeq, because it looks up the object's old
				// sequence to drop its stale entry; adding an object already present therefore
				// acts like MarkUsed.
				int seq = usageSeq++;
				SetSeqToObj(seq, obj);
				SetObjToSeq(obj, seq);
				// Example with maxSize 2: adding a, b and c gives sequences 0, 1 and 2; the count
				// of 3 exceeds 2, so sequence 0 (a) is removed from both maps and returned.
				if(Count > maxSize) {
					object key;
					int value;
					GetMin(out key, out value);
					RemoveObjToSeq(key);
					RemoveSeqToObj(value);
					retVal = key;
				}
			} finally {
				rwLock.ReleaseWriterLock();
			}
			return retVal;
		}

		/// <summary>
		/// Takes the reader lock, so a concurrent Add, MarkUsed or Remove cannot change the tree
		/// mid-lookup.
		/// </summary>
		public object Find(object equalTo) {
			rwLock.AcquireReaderLock(-1);
			try {
				return objectsToSeqMap.FindKey(equalTo);
			} finally {
				rwLock.ReleaseReaderLock();
			}
		}

		public void MarkUsed(object obj) {
			rwLock.AcquireWriterLock(-1);
			try {
				// For an object not in the list this yields int.MinValue, the removal finds
				// nothing, and the object is then inserted with a fresh sequence and no maxSize
				// check.
				int seq = GetSeq(obj);

				RemoveSeqToObj(seq);

				seq = usageSeq++;
	
				// The old sequence entry is already gone, so SetSeqToObj finds the new sequence
				// here and its removal does nothing.
				SetObjToSeq(obj, seq);
				SetSeqToObj(seq, obj);
			} finally {
				rwLock.ReleaseWriterLock();
			}
		}

		public void Remove(object obj) {
			rwLock.AcquireWriterLock(-1);
			try {
				int seq = GetSeq(obj);
				RemoveSeqToObj(seq);
				RemoveObjToSeq(obj);
			} finally {
				rwLock.ReleaseWriterLock();
			}
		}
		/// <summary>
		/// Called only from Add right after an insert, so the map is non-empty.
		/// </summary>
		private void GetMin(out object obj, out int seq) {
			DictionaryEntry de = seqToObjectsMap.MinEntry;
			seq = (int)de.Key;
			obj = de.Value;
		}

		private void SetObjToSeq(object obj, int seq) {
			objectsToSeqMap[obj] = seq;
		}

		private void SetSeqToObj(int seq, object obj) {
			int objSeq = GetSeq(obj);
			if(objSeq != int.MinValue) {
				seqToObjectsMap.Remove(objSeq);
			}
			seqToObjectsMap[seq] = obj;
		}

		private object GetObj(int seq) {
			return seqToObjectsMap[seq];
		}

		/// <summary>
		/// int.MinValue is the not-present marker; assigned sequences start at 0 and count upward.
		/// </summary>
		private int GetSeq(object obj) {
			if(!objectsToSeqMap.Contains(obj)) {
				return int.MinValue;
			}
			return (int)objectsToSeqMap[obj];
		}

		private void RemoveObjToSeq(object obj) {
			objectsToSeqMap.Remove(obj);
		}

		private void RemoveSeqToObj(int seq) {
			seqToObjectsMap.Remove(seq);
		}

		public void CopyTo(Array array, int idx) {
			rwLock.AcquireReaderLock(-1);
			try {
				foreach(DictionaryEntry de in seqToObjectsMap) {
					array.SetValue(de.Value, idx++);
				}
			} finally {
				rwLock.ReleaseReaderLock();
			}
		}

		public int Count {
			get {
				rwLock.AcquireReaderLock(-1);
				try {
					return objectsToSeqMap.Count;
				} finally {
					rwLock.ReleaseReaderLock();
				}
			}
		}

		public object SyncRoot {
			get {
				return this;
			}
		}

		public bool IsSynchronized {
			get {
				return true;
			}
		}

		public IEnumerator GetEnumerator() {
			return new Enumerator(this);
		}

		/// <summary>
		/// Yields only the map values, the tracked objects, in seqToObjectsMap's own order.
		/// </summary>
		class Enumerator : IEnumerator {
			private MruList enumerate;
			private IEnumerator underlying;

			public Enumerator(MruList enumerate) {
				this.enumerate = enumerate;
				this.underlying = enumerate.seqToObjectsMap.GetEnumerator();
			}

			public bool MoveNext() {
				return underlying.MoveNext();
			}

			public void Reset() {
				underlying.Reset();
			}

			public object Current {
				get {
					return ((DictionaryEntry)underlying.Current).Value;
				}
			}
		}

	} //End class MruList
}
