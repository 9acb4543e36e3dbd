/*
 * WCF client proxy for a SOAP exchange-rate service with one operation, GetRates.
 * ExchangeRatesSoapClient.GetRates wraps a date and a currency in GetRatesRequest and its
 * GetRatesRequestBody. It sends them through the channel that ClientBase builds from the
 * ExchangeRatesSoap contract and unwraps the GetRatesResult element from GetRatesResponse. The
 * message classes are unwrapped message contracts whose body members name the SOAP elements, and
 * the body classes are data contracts whose Order values fix the element sequence. Endpoint and
 * binding come from configuration unless a constructor supplies them.
 */
namespace Zenrotro.ExchangeRatesService {
    using System.Runtime.Serialization;
    using System;
    using System.ServiceModel;
    using System.Xml.Linq;
    
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    [global::System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetRatesRequest {
        
        /// <summary>
        /// Because the message contract is unwrapped, this GetRates element sits directly inside
        /// the SOAP body.
        /// </summary>
        [global::System.ServiceModel.MessageBodyMemberAttribute(Name="GetRates", Namespace="http://tempuri.org/", Order=0)]
        public Zenrotro.ExchangeRatesService.GetRatesRequestBody Body;
        
        public GetRatesRequest() {
        }
        
        public GetRatesRequest(Zenrotro.ExchangeRatesService.GetRatesRequestBody Body) {
            this.Body = Body;
        }
    }
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    [global::System.Runtime.Serialization.DataContractAttribute(Namespace="http://tempuri.org/")]
    public partial class GetRatesRequestBody {
        
        /// <summary>
        /// Order=0 serializes rateDate before rateCurrency. This member has no EmitDefaultValue
        /// setting, so it is always sent.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        public System.DateTime rateDate;
        
        /// <summary>
        /// EmitDefaultValue=false omits the currency element when the value is null.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string rateCurrency;
        
        public GetRatesRequestBody() {
        }
        
        public GetRatesRequestBody(System.DateTime rateDate, string rateCurrency) {
            this.rateDate = rateDate;
            this.rateCurrency = rateCurrency;
        }
    }
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    [global::System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetRatesResponse {
        
        /// <summary>
        /// The reply's body element has to be named GetRatesResponse in this namespace to
        /// deserialize into this member.
        /// </summary>
        [global::System.ServiceModel.MessageBodyMemberAttribute(Name="GetRatesResponse", Namespace="http://tempuri.org/", Order=0)]
        public Zenrotro.ExchangeRatesService.GetRatesResponseBody Body;
        
        public GetRatesResponse() {
        }
        
        public GetRatesResponse(Zenrotro.ExchangeRatesService.GetRatesResponseBody Body) {
            this.Body = Body;
        }
    }
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    [global::System.Runtime.Serialization.DataContractAttribute(Namespace="http://tempuri.org/")]
    public partial class GetRatesResponseBody {
        
        /// <summary>
        /// The result is kept as a raw XElement, so the proxy does not interpret the rates. It
        /// stays null if the reply lacks the element.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public System.Xml.Linq.XElement GetRatesResult;
        
        public GetRatesResponseBody() {
        }
        
        public GetRatesResponseBody(System.Xml.Linq.XElement GetRatesResult) {
            this.GetRatesResult = GetRatesResult;
        }
    }
    
    /// <summary>
    /// ConfigurationName links this contract to its client endpoint entry in the application
    /// configuration.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [global::System.ServiceModel.ServiceContractAttribute(ConfigurationName="ExchangeRatesService.ExchangeRatesSoap")]
    public interface ExchangeRatesSoap {
        
        /// <summary>
        /// ReplyAction="*" accepts a reply carrying any action header.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetRates", ReplyAction="*")]
        Zenrotro.ExchangeRatesService.GetRatesResponse GetRates(Zenrotro.ExchangeRatesService.GetRatesRequest request);
    }
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class ExchangeRatesSoapClient : System.ServiceModel.ClientBase<Zenrotro.ExchangeRatesService.ExchangeRatesSoap>, Zenrotro.ExchangeRatesService.ExchangeRatesSoap {
        
        /// <summary>
        /// Takes the endpoint for this contract from configuration.
        /// </summary>
        public ExchangeRatesSoapClient() {
        }
        
        public ExchangeRatesSoapClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public ExchangeRatesSoapClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public ExchangeRatesSoapClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public ExchangeRatesSoapClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        /// <summary>
        /// Explicit interface implementation that is reachable only through an ExchangeRatesSoap
        /// reference. It forwards the whole message object to the channel.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        Zenrotro.ExchangeRatesService.GetRatesResponse Zenrotro.ExchangeRatesService.ExchangeRatesSoap.GetRates(Zenrotro.ExchangeRatesService.GetRatesRequest request) {
            return base.Channel.GetRates(request);
        }
        
        /// <summary>
        /// Convenience overload that callers use. It builds the request message, calls the
        /// channel-backed implementation and returns only the result element.
        /// </summary>
        public System.Xml.Linq.XElement GetRates(System.DateTime rateDate, string rateCurrency) {
            Zenrotro.ExchangeRatesService.GetRatesRequest inValue = new Zenrotro.ExchangeRatesService.GetRatesRequest();
            inValue.Body = new Zenrotro.ExchangeRatesService.GetRatesRequestBody();
            inValue.Body.rateDate = rateDate;
            inValue.Body.rateCurrency = rateCurrency;
            // The cast is needed because the message-taking GetRates is visible only through the
            // interface.
            Zenrotro.ExchangeRatesService.GetRatesResponse retVal = ((Zenrotro.ExchangeRatesService.ExchangeRatesSoap)(this)).GetRates(inValue);
            return retVal.Body.GetRatesResult;
        }
    }
}
