/*
 * Keeps a back/forward history: beforeCursor holds visited items, newest last, and afterCursor
 * holds items reachable by going forward, nearest first. Add drops the forward items and caps the
 * back history at maxHistory, and Back and Forward move one item across the cursor.
 */
using System;
using System.Collections;

namespace DalvaLor.Collections {
	[Serializable()]
	public class NavigableList {
		public ICollection BeforeCursor {
			get {
				return beforeCursor;
			}
		}

		public ICollection AfterCursor {
			get {
				return afterCursor;
			}
		}

		private ArrayList beforeCursor = new ArrayList();
		private ArrayList afterCursor = new ArrayList();
		private int maxHistory = 128;

		public NavigableList(int maxHistory) {
			this.maxHistory = maxHistory;
		}

		public object PeekNext() {
			if(afterCursor.Count != 0) {
				return afterCursor[0];
			}else{
				// Null both when the list is empty and when the stored item is null.
				return null;
			}
		}

		public object PeekLast() {
			if(beforeCursor.Count != 0) {
				return beforeCursor[beforeCursor.Count - 1];
			}else{
				return null;
			}
		}

		public void Add(object obj) {
			afterCursor.Clear();
			beforeCursor.Add(obj);
			// Drops the oldest entry; with maxHistory 2, adding a, b, c leaves b, c.
			if(beforeCursor.Count > maxHistory){
				beforeCursor.RemoveAt(0);
			}
		}

		public void Back() {
			if(beforeCursor.Count == 0){
				throw new IndexOutOfRangeException("Can't navigate back beyond beginning of the list");
			}
			// The newest back item becomes the nearest forward item, so Forward restores it.
			object obj = PeekLast();
			beforeCursor.RemoveAt(beforeCursor.Count - 1);
			afterCursor.Insert(0, obj);
		}

		public void Forward() {
			if(afterCursor.Count == 0) {
				throw new IndexOutOfRangeException("Can't navigate back beyond beginning of the list");
			}
			object obj = PeekNext();
			afterCursor.RemoveAt(0);
			beforeCursor.Add(obj);
		}

		public void Clear() {
			afterCursor.Clear();
			beforeCursor.Clear();
		}
	}
}
