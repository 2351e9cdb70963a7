namespace GoogleSearchConvBeltUserControl.ServiceReference1 {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="ServiceReference1.IImageBytesByUrl")]
    public interface IImageBytesByUrl {
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/IImageBytesByUrl/Echo", ReplyAction="http://tempuri.org/IImageBytesByUrl/EchoResponse")]
        System.IAsyncResult BeginEcho(string text, System.AsyncCallback callback, object asyncState);
        
        string EndEcho(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/IImageBytesByUrl/GetImageBytes", ReplyAction="http://tempuri.org/IImageBytesByUrl/GetImageBytesResponse")]
        System.IAsyncResult BeginGetImageBytes(string Url, System.AsyncCallback callback, object asyncState);
        
        byte[] EndGetImageBytes(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/IImageBytesByUrl/GetImagesBytes", ReplyAction="http://tempuri.org/IImageBytesByUrl/GetImagesBytesResponse")]
        System.IAsyncResult BeginGetImagesBytes(System.Collections.Generic.List<string> Urls, System.AsyncCallback callback, object asyncState);
        
        System.Collections.Generic.List<byte[]> EndGetImagesBytes(System.IAsyncResult result);
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class EchoCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;
        
        public EchoCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class GetImageBytesCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;
        
        public GetImageBytesCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public byte[] Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((byte[])(this.results[0]));
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class GetImagesBytesCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;
        
        public GetImagesBytesCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public System.Collections.Generic.List<byte[]> Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((System.Collections.Generic.List<byte[]>)(this.results[0]));
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class ImageBytesByUrlClient : System.ServiceModel.ClientBase<GoogleSearchConvBeltUserControl.ServiceReference1.IImageBytesByUrl> {
        
        private BeginOperationDelegate onBeginEchoDelegate;
        
        private EndOperationDelegate onEndEchoDelegate;
        
        private System.Threading.SendOrPostCallback onEchoCompletedDelegate;
        
        private BeginOperationDelegate onBeginGetImageBytesDelegate;
        
        private EndOperationDelegate onEndGetImageBytesDelegate;
        
        private System.Threading.SendOrPostCallback onGetImageBytesCompletedDelegate;
        
        private BeginOperationDelegate onBeginGetImagesBytesDelegate;
        
        private EndOperationDelegate onEndGetImagesBytesDelegate;
        
        private System.Threading.SendOrPostCallback onGetImagesBytesCompletedDelegate;
        
        public ImageBytesByUrlClient() {
        }
        
        public event System.EventHandler<EchoCompletedEventArgs> EchoCompleted;
        
        public event System.EventHandler<GetImageBytesCompletedEventArgs> GetImageBytesCompleted;
        
        public event System.EventHandler<GetImagesBytesCompletedEventArgs> GetImagesBytesCompleted;
        
        private System.IAsyncResult OnBeginEcho(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string text = ((string)(inValues[0]));
            return base.Channel.BeginEcho(text, callback, asyncState);
        }
        
        private object[] OnEndEcho(System.IAsyncResult result) {
            string retVal = base.Channel.EndEcho(result);
            return new object[] {
                    retVal};
        }
        
        private void OnEchoCompleted(object state) {
            if ((this.EchoCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.EchoCompleted(this, new EchoCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void EchoAsync(string text) {
            if ((this.onBeginEchoDelegate == null)) {
                this.onBeginEchoDelegate = new BeginOperationDelegate(this.OnBeginEcho);
            }
            if ((this.onEndEchoDelegate == null)) {
                this.onEndEchoDelegate = new EndOperationDelegate(this.OnEndEcho);
            }
            if ((this.onEchoCompletedDelegate == null)) {
                this.onEchoCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnEchoCompleted);
            }
            base.InvokeAsync(this.onBeginEchoDelegate, new object[] {
                        text}, this.onEndEchoDelegate, this.onEchoCompletedDelegate, null);
        }
        
        private System.IAsyncResult OnBeginGetImageBytes(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string Url = ((string)(inValues[0]));
            return base.Channel.BeginGetImageBytes(Url, callback, asyncState);
        }
        
        private object[] OnEndGetImageBytes(System.IAsyncResult result) {
            byte[] retVal = base.Channel.EndGetImageBytes(result);
            return new object[] {
                    retVal};
        }
        
        private void OnGetImageBytesCompleted(object state) {
            if ((this.GetImageBytesCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.GetImageBytesCompleted(this, new GetImageBytesCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void GetImageBytesAsync(string Url) {
            if ((this.onBeginGetImageBytesDelegate == null)) {
                this.onBeginGetImageBytesDelegate = new BeginOperationDelegate(this.OnBeginGetImageBytes);
            }
            if ((this.onEndGetImageBytesDelegate == null)) {
                this.onEndGetImageBytesDelegate = new EndOperationDelegate(this.OnEndGetImageBytes);
            }
            if ((this.onGetImageBytesCompletedDelegate == null)) {
                this.onGetImageBytesCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetImageBytesCompleted);
            }
            base.InvokeAsync(this.onBeginGetImageBytesDelegate, new object[] {
                        Url}, this.onEndGetImageBytesDelegate, this.onGetImageBytesCompletedDelegate, null);
        }
        
        private System.IAsyncResult OnBeginGetImagesBytes(object[] inValues, System.AsyncCallback callback, object asyncState) {
            System.Collections.Generic.List<string> Urls = ((System.Collections.Generic.List<string>)(inValues[0]));
            return base.Channel.BeginGetImagesBytes(Urls, callback, asyncState);
        }
        
        private object[] OnEndGetImagesBytes(System.IAsyncResult result) {
            System.Collections.Generic.List<byte[]> retVal = base.Channel.EndGetImagesBytes(result);
            return new object[] {
                    retVal};
        }
        
        private void OnGetImagesBytesCompleted(object state) {
            if ((this.GetImagesBytesCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.GetImagesBytesCompleted(this, new GetImagesBytesCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void GetImagesBytesAsync(System.Collections.Generic.List<string> Urls) {
            if ((this.onBeginGetImagesBytesDelegate == null)) {
                this.onBeginGetImagesBytesDelegate = new BeginOperationDelegate(this.OnBeginGetImagesBytes);
            }
            if ((this.onEndGetImagesBytesDelegate == null)) {
                this.onEndGetImagesBytesDelegate = new EndOperationDelegate(this.OnEndGetImagesBytes);
            }
            if ((this.onGetImagesBytesCompletedDelegate == null)) {
                this.onGetImagesBytesCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetImagesBytesCompleted);
            }
            base.InvokeAsync(this.onBeginGetImagesBytesDelegate, new object[] {
                        Urls}, this.onEndGetImagesBytesDelegate, this.onGetImagesBytesCompletedDelegate, null);
        }
    }
}
