/*
 * Observer side of CObservable: update receives the observable and an argument array.
 */
using System;

namespace PrireNor.Defs
{
	public interface IObserver
{
	void update(CObservable o, object[] args);
}

}
