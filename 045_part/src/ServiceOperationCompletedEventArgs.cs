namespace 쌔 {
  // The completion arguments of the nine ServiceOperation calls of the SOAP client (wsdl.exe form),
  // whose proxy class is not in the checkout: each carries the call's first result.

  /// <summary>ServiceOperation1 completed.</summary>
  public partial class ServiceOperation1CompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
    private object[] results;

    internal ServiceOperation1CompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
      this.results = results;
    }

    public object Result {
      get {
        this.RaiseExceptionIfNecessary();
        return this.results[0];
      }
    }
  }

  /// <summary>ServiceOperation2 completed.</summary>
  public partial class ServiceOperation2CompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
    private object[] results;

    internal ServiceOperation2CompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
      this.results = results;
    }

    public object Result {
      get {
        this.RaiseExceptionIfNecessary();
        return this.results[0];
      }
    }
  }

  /// <summary>ServiceOperation3 completed.</summary>
  public partial class ServiceOperation3CompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
    private object[] results;

    internal ServiceOperation3CompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
      this.results = results;
    }

    public object Result {
      get {
        this.RaiseExceptionIfNecessary();
        return this.results[0];
      }
    }
  }

  /// <summary>ServiceOperation4 completed.</summary>
  public partial class ServiceOperation4CompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
    private object[] results;

    internal ServiceOperation4CompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
      this.results = results;
    }

    public object Result {
      get {
        this.RaiseExceptionIfNecessary();
        return this.results[0];
      }
    }
  }

  /// <summary>ServiceOperation5 completed.</summary>
  public partial class ServiceOperation5CompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
    private object[] results;

    internal ServiceOperation5CompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
      this.results = results;
    }

    public object Result {
      get {
        this.RaiseExceptionIfNecessary();
        return this.results[0];
      }
    }
  }

  /// <summary>ServiceOperation6 completed.</summary>
  public partial class ServiceOperation6CompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
    private object[] results;

    internal ServiceOperation6CompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
      this.results = results;
    }

    public object Result {
      get {
        this.RaiseExceptionIfNecessary();
        return this.results[0];
      }
    }
  }

  /// <summary>ServiceOperation7 completed.</summary>
  public partial class ServiceOperation7CompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
    private object[] results;

    internal ServiceOperation7CompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
      this.results = results;
    }

    public object Result {
      get {
        this.RaiseExceptionIfNecessary();
        return this.results[0];
      }
    }
  }

  /// <summary>ServiceOperation8 completed.</summary>
  public partial class ServiceOperation8CompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
    private object[] results;

    internal ServiceOperation8CompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
      this.results = results;
    }

    public object Result {
      get {
        this.RaiseExceptionIfNecessary();
        return this.results[0];
      }
    }
  }

  /// <summary>ServiceOperation9 completed.</summary>
  public partial class ServiceOperation9CompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
    private object[] results;

    internal ServiceOperation9CompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
      this.results = results;
    }

    public object Result {
      get {
        this.RaiseExceptionIfNecessary();
        return this.results[0];
      }
    }
  }
}
