/*
 * Builds a RecursiveEnumerator from delegates instead of a subclass: one delegate maps each outer
 * item to its inner enumerator, and an optional second runs as enumeration leaves each outer item.
 */
using System;
using System.Collections;

namespace DalvaLor.Collections {
	public class DelegatedRecursiveEnumerator : RecursiveEnumerator {
		public delegate IEnumerator GetInnerEnumDelegate(Object outerObject);
		GetInnerEnumDelegate getInnerEnum;

		public override IEnumerator GetInnerEnum(object outerObject) {
			return getInnerEnum(outerObject);
		}


		public DelegatedRecursiveEnumerator(IEnumerator outerEnum, GetInnerEnumDelegate getInnerEnum)
			:base(outerEnum) {
			this.getInnerEnum = getInnerEnum;
		}

		SimpleDelegate finish;
		public DelegatedRecursiveEnumerator(IEnumerator outerEnum, GetInnerEnumDelegate getInnerEnum, SimpleDelegate finish)
			:base(outerEnum) {
			this.getInnerEnum = getInnerEnum;
			this.finish = finish;
		}
		public override void Finish(object outerObject) {
			// The two-argument constructor leaves finish null, so Finish then does nothing.
			if(finish != null){
				finish(outerObject);
			}
		}

	}

}
