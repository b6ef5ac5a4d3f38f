namespace PrireNor.PM.BusinessLogic.Licensing {
    using System.Xml.Serialization;
    using System;
    using System.Security.Permissions;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
    public delegate void ActivateKeyCompletedEventHandler(object sender, ActivateKeyCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
    public delegate void CanTransferLicenseCompletedEventHandler(object sender, CanTransferLicenseCompletedEventArgs e);
    
    /// <remarks/>
    [System.SerializableAttribute()]
    public enum ELicenseType {
        
        /// <remarks/>
        None,
        
        /// <remarks/>
        Perpetual,
    }
    
    /// <remarks/>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://localhost/")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
    public enum EResponseType {
        
        /// <remarks/>
        Error,
        
        /// <remarks/>
        Warning,
        
        /// <remarks/>
        ValidKey,
        
        /// <remarks/>
        ActivationKey,
        
        /// <remarks/>
        Success,
        
        // Added (008's ActivationScreen switches on these answers of the licensing service).
        /// <remarks/>
        OK,
        
        /// <remarks/>
        ActivateOtherObject,
        
        /// <remarks/>
        OK_LICENSE_ADDED,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
    public delegate void GetLicenseCompletedEventHandler(object sender, GetLicenseCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
    public delegate void TransferLicenseCompletedEventHandler(object sender, TransferLicenseCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
    public delegate void VerifyKeyCompletedEventHandler(object sender, VerifyKeyCompletedEventArgs e);
}
