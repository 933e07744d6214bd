using System;

namespace Days.LrdUtility {

/// <summary>
/// A counted reference to a core object shared by several holders. make_shared owns the object and
/// disposes it when the last reference is disposed; shared_reference only refers to it. Each
/// shared_copy is one more reference, given back by its own Dispose.
/// </summary>
public class shared_ref<T> : IDisposable where T : class, IDisposable {
  private class Counter {
    public T target;
    public bool owned;
    public int count;
  }

  private Counter counter;
  private bool disposed;

  private shared_ref(Counter c) {
    counter = c;
  }

  public static shared_ref<T> make_shared(T target) {
    return new shared_ref<T>(new Counter { target = target, owned = true, count = 1 });
  }

  public static shared_ref<T> shared_reference(T target) {
    return new shared_ref<T>(new Counter { target = target, owned = false, count = 1 });
  }

  public shared_ref<T> shared_copy() {
    lock (counter) {
      if (counter.count == 0)
        throw new ObjectDisposedException(typeof(T).Name);
      counter.count++;
    }
    return new shared_ref<T>(counter);
  }

  /// <summary>
  /// The object, or null once every reference is disposed.
  /// </summary>
  public T get {
    get {
      lock (counter) {
        return counter.count == 0 ? null : counter.target;
      }
    }
  }

  public T Value {
    get { return get; }
  }

  public int ref_count {
    get {
      lock (counter) {
        return counter.count;
      }
    }
  }

  public void Dispose() {
    T last = null;
    lock (counter) {
      if (disposed || counter.count == 0)
        return;
      disposed = true;
      counter.count--;
      if (counter.count == 0 && counter.owned)
        last = counter.target;
    }
    if (last != null)
      last.Dispose();
  }
}

}
