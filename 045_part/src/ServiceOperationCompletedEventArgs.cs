namespace 쌔 {
  // The completion arguments of the nine ServiceOperation calls of the SOAP client (wsdl.exe form),
  // whose proxy class is not in the checkout: each carries the call's first result.

  /// <summary>ServiceOperation1 completed.</summary>
  public partial class 싪 : System.ComponentModel.AsyncCompletedEventArgs {
    private object[] results;

    internal 싪(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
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
  public partial class 쌩 : System.ComponentModel.AsyncCompletedEventArgs {
    private object[] results;

    internal 쌩(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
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
  public partial class 신 : System.ComponentModel.AsyncCompletedEventArgs {
    private object[] results;

    internal 신(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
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
  public partial class 쌷 : System.ComponentModel.AsyncCompletedEventArgs {
    private object[] results;

    internal 쌷(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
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
  public partial class 싰 : System.ComponentModel.AsyncCompletedEventArgs {
    private object[] results;

    internal 싰(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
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
  public partial class 쌡 : System.ComponentModel.AsyncCompletedEventArgs {
    private object[] results;

    internal 쌡(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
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
  public partial class 썇 : System.ComponentModel.AsyncCompletedEventArgs {
    private object[] results;

    internal 썇(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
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
  public partial class 싐 : System.ComponentModel.AsyncCompletedEventArgs {
    private object[] results;

    internal 싐(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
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
  public partial class 싓 : System.ComponentModel.AsyncCompletedEventArgs {
    private object[] results;

    internal 싓(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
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
