namespace Welrotec.Importer.Staging.HPuCMDB.wrCMDB {
    using System.Diagnostics;
    using System.Web.Services;
    using System.ComponentModel;
    using System.Web.Services.Protocols;
    using System;
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.17929")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="UcmdbServiceSOAP11Binding", Namespace="http://schemas.hp.com/ucmdb/1/services/ucmdb")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(removeCustomerResponse))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(removeCustomerRequest))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(addCustomerResponse))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(addCustomerRequest))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ClassModelQueryGetClassModelIconPathsResponse))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ClassModelQueryGetClassModelIconPathsRequest))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(checkDiscoveryProgressResponse))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(checkDiscoveryProgressRequest))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(checkViewDiscoveryProgressResponse))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(checkViewDiscoveryProgressRequest))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(rediscoverViewCIsResponse))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(rediscoverViewCIsRequest))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(rediscoverCIsResponse))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(rediscoverCIsRequest))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(isProbeConnectedResponce))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(isProbeConnectedRequest))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(dispatchAdHocJobRequest))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(dispatchAdHocJobResopnse))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(removeTriggerCIRequest))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(addTriggerCIRequest))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(removeCredentialsEntryRequest))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(updateCredentialsEntryRequest))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(addCredentialsEntryResponse))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(addCredentialsEntryRequest))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(getCredentialsEntryResponse))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(getCredentialsEntryRequest))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(getCredentialsEntriesIDsResponse))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(getCredentialsEntriesIDsRequest))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(getJobTriggerTqlsResponse))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(getJobTriggerTqlsRequest))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(updateProbeScopeRequest))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(getProbeScopeResponse))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(getProbeScopeRequest))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(getProbeIPsResponse))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(getProbeIPsRequest))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(getProbesNamesResponse))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(getProbesNamesRequest))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(getDomainTypeResponse))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(getDomainTypeRequest))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(getDomainsNamesResponse))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(getDomainsNamesRequest))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(setTriggerTQLProbesLimitRequest))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(disableTriggerTQLRequest))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(removeTriggerTQLRequest))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(addTriggerTQLRequest))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(deactivateJobRequest))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(activateJobRequest))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(getDiscoveryJobsNamesResponse))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(getDiscoveryJobsNamesRequest))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(isJobActiveResponse))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(isJobActiveRequest))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ShallowTopology))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(Parameters))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(impactResponse))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(impactRequest))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(executeTopologyQueryWithParametersResponse))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(Condition))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(CIProp))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ImpactStep[][]))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(CICountNode[]))]
    public class UcmdbService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        private System.Threading.SendOrPostCallback getClassAncestorsOperationCompleted;
        
        private System.Threading.SendOrPostCallback releaseChunksOperationCompleted;
        
        private System.Threading.SendOrPostCallback getChangedCIsOperationCompleted;
        
        private System.Threading.SendOrPostCallback deleteCIsAndRelationsOperationCompleted;
        
        private System.Threading.SendOrPostCallback getImpactPathOperationCompleted;
        
        private System.Threading.SendOrPostCallback addCIsAndRelationsOperationCompleted;
        
        private System.Threading.SendOrPostCallback getCIsByTypeOperationCompleted;
        
        private System.Threading.SendOrPostCallback getQueryNameOfViewOperationCompleted;
        
        private System.Threading.SendOrPostCallback executeTopologyQueryByNameWithParametersOperationCompleted;
        
        private System.Threading.SendOrPostCallback getRelationsByIdOperationCompleted;
        
        private System.Threading.SendOrPostCallback getTopologyQueryResultCountByNameOperationCompleted;
        
        private System.Threading.SendOrPostCallback updateCIsAndRelationsOperationCompleted;
        
        private System.Threading.SendOrPostCallback calculateImpactOperationCompleted;
        
        private System.Threading.SendOrPostCallback getImpactRulesByNamePrefixOperationCompleted;
        
        private System.Threading.SendOrPostCallback getImpactRulesByGroupNameOperationCompleted;
        
        private System.Threading.SendOrPostCallback pullTopologyMapChunksOperationCompleted;
        
        private System.Threading.SendOrPostCallback getCIsByIdOperationCompleted;
        
        private System.Threading.SendOrPostCallback executeTopologyQueryWithParametersOperationCompleted;
        
        private System.Threading.SendOrPostCallback getFilteredCIsByTypeOperationCompleted;
        
        private System.Threading.SendOrPostCallback getTopologyQueryExistingResultByNameOperationCompleted;
        
        private System.Threading.SendOrPostCallback getAllClassesHierarchyOperationCompleted;
        
        private System.Threading.SendOrPostCallback getCINeighboursOperationCompleted;
        
        private System.Threading.SendOrPostCallback getCmdbClassDefinitionOperationCompleted;
        
        private System.Threading.SendOrPostCallback executeTopologyQueryByNameOperationCompleted;
        
        private bool useDefaultCredentialsSetExplicitly;
        public UcmdbService() {
            Url = Welrotec.Importer.Staging.HPuCMDB.Properties.Settings.Default.HPuCMDBStage_wrCMDB_UcmdbService;
            if ((this.IsLocalFileSystemWebService(this.Url) == true)) {
                this.UseDefaultCredentials = true;
                this.useDefaultCredentialsSetExplicitly = false;
            }
            else {
                this.useDefaultCredentialsSetExplicitly = true;
            }
        }
        public new string Url {
            get {
                return base.Url;
            }
            set {
                if ((((this.IsLocalFileSystemWebService(base.Url) == true) 
                            && (this.useDefaultCredentialsSetExplicitly == false)) 
                            && (this.IsLocalFileSystemWebService(value) == false))) {
                    base.UseDefaultCredentials = false;
                }
                base.Url = value;
            }
        }
        
        public new bool UseDefaultCredentials {
            get {
                return base.UseDefaultCredentials;
            }
            set {
                base.UseDefaultCredentials = value;
                this.useDefaultCredentialsSetExplicitly = true;
            }
        }
        
        /// <remarks/>
        public event getClassAncestorsCompletedEventHandler getClassAncestorsCompleted;
        
        /// <remarks/>
        public event releaseChunksCompletedEventHandler releaseChunksCompleted;
        
        /// <remarks/>
        public event getChangedCIsCompletedEventHandler getChangedCIsCompleted;
        
        /// <remarks/>
        public event deleteCIsAndRelationsCompletedEventHandler deleteCIsAndRelationsCompleted;
        
        /// <remarks/>
        public event getImpactPathCompletedEventHandler getImpactPathCompleted;
        
        /// <remarks/>
        public event addCIsAndRelationsCompletedEventHandler addCIsAndRelationsCompleted;
        
        /// <remarks/>
        public event getCIsByTypeCompletedEventHandler getCIsByTypeCompleted;
        
        /// <remarks/>
        public event getQueryNameOfViewCompletedEventHandler getQueryNameOfViewCompleted;
        
        /// <remarks/>
        public event executeTopologyQueryByNameWithParametersCompletedEventHandler executeTopologyQueryByNameWithParametersCompleted;
        
        /// <remarks/>
        public event getRelationsByIdCompletedEventHandler getRelationsByIdCompleted;
        
        /// <remarks/>
        public event getTopologyQueryResultCountByNameCompletedEventHandler getTopologyQueryResultCountByNameCompleted;
        
        /// <remarks/>
        public event updateCIsAndRelationsCompletedEventHandler updateCIsAndRelationsCompleted;
        
        /// <remarks/>
        public event calculateImpactCompletedEventHandler calculateImpactCompleted;
        
        /// <remarks/>
        public event getImpactRulesByNamePrefixCompletedEventHandler getImpactRulesByNamePrefixCompleted;
        
        /// <remarks/>
        public event getImpactRulesByGroupNameCompletedEventHandler getImpactRulesByGroupNameCompleted;
        
        /// <remarks/>
        public event pullTopologyMapChunksCompletedEventHandler pullTopologyMapChunksCompleted;
        
        /// <remarks/>
        public event getCIsByIdCompletedEventHandler getCIsByIdCompleted;
        
        /// <remarks/>
        public event executeTopologyQueryWithParametersCompletedEventHandler executeTopologyQueryWithParametersCompleted;
        
        /// <remarks/>
        public event getFilteredCIsByTypeCompletedEventHandler getFilteredCIsByTypeCompleted;
        
        /// <remarks/>
        public event getTopologyQueryExistingResultByNameCompletedEventHandler getTopologyQueryExistingResultByNameCompleted;
        
        /// <remarks/>
        public event getAllClassesHierarchyCompletedEventHandler getAllClassesHierarchyCompleted;
        
        /// <remarks/>
        public event getCINeighboursCompletedEventHandler getCINeighboursCompleted;
        
        /// <remarks/>
        public event getCmdbClassDefinitionCompletedEventHandler getCmdbClassDefinitionCompleted;
        
        /// <remarks/>
        public event executeTopologyQueryByNameCompletedEventHandler executeTopologyQueryByNameCompleted;

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:getClassAncestors", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: System.Xml.Serialization.XmlElementAttribute("getClassAncestorsResponse", Namespace="http://schemas.hp.com/ucmdb/1/params/classmodel")]
        public getClassAncestorsResponse getClassAncestors([System.Xml.Serialization.XmlElementAttribute("getClassAncestors", Namespace="http://schemas.hp.com/ucmdb/1/params/classmodel")] getClassAncestors getClassAncestors1) {
            object[] results = this.Invoke("getClassAncestors", new object[] {
                        getClassAncestors1});
            return ((getClassAncestorsResponse)(results[0]));
        }
        
        /// <remarks/>
        public void getClassAncestorsAsync(getClassAncestors getClassAncestors1) {
            this.getClassAncestorsAsync(getClassAncestors1, null);
        }
        
        /// <remarks/>
        public void getClassAncestorsAsync(getClassAncestors getClassAncestors1, object userState) {
            if ((this.getClassAncestorsOperationCompleted == null)) {
                this.getClassAncestorsOperationCompleted = new System.Threading.SendOrPostCallback(this.OngetClassAncestorsOperationCompleted);
            }
            this.InvokeAsync("getClassAncestors", new object[] {
                        getClassAncestors1}, this.getClassAncestorsOperationCompleted, userState);
        }
        
        private void OngetClassAncestorsOperationCompleted(object arg) {
            if ((this.getClassAncestorsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.getClassAncestorsCompleted(this, new getClassAncestorsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("releaseChunks", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: System.Xml.Serialization.XmlElementAttribute("releaseChunksResponse", Namespace="http://schemas.hp.com/ucmdb/1/params/query")]
        public releaseChunksResponse releaseChunks([System.Xml.Serialization.XmlElementAttribute("releaseChunks", Namespace="http://schemas.hp.com/ucmdb/1/params/query")] releaseChunks releaseChunks1) {
            object[] results = this.Invoke("releaseChunks", new object[] {
                        releaseChunks1});
            return ((releaseChunksResponse)(results[0]));
        }
        
        /// <remarks/>
        public void releaseChunksAsync(releaseChunks releaseChunks1) {
            this.releaseChunksAsync(releaseChunks1, null);
        }
        
        /// <remarks/>
        public void releaseChunksAsync(releaseChunks releaseChunks1, object userState) {
            if ((this.releaseChunksOperationCompleted == null)) {
                this.releaseChunksOperationCompleted = new System.Threading.SendOrPostCallback(this.OnreleaseChunksOperationCompleted);
            }
            this.InvokeAsync("releaseChunks", new object[] {
                        releaseChunks1}, this.releaseChunksOperationCompleted, userState);
        }
        
        private void OnreleaseChunksOperationCompleted(object arg) {
            if ((this.releaseChunksCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.releaseChunksCompleted(this, new releaseChunksCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("getChangedCIs", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: System.Xml.Serialization.XmlArrayAttribute("getChangedCIsResponse", Namespace="http://schemas.hp.com/ucmdb/1/params/history")]
        [return: System.Xml.Serialization.XmlArrayItemAttribute("changeDataInfo", IsNullable=false)]
        public ChangedDataInfo[] getChangedCIs([System.Xml.Serialization.XmlElementAttribute("getChangedCIs", Namespace="http://schemas.hp.com/ucmdb/1/params/history")] getChangedCIs getChangedCIs1) {
            object[] results = this.Invoke("getChangedCIs", new object[] {
                        getChangedCIs1});
            return ((ChangedDataInfo[])(results[0]));
        }
        
        /// <remarks/>
        public void getChangedCIsAsync(getChangedCIs getChangedCIs1) {
            this.getChangedCIsAsync(getChangedCIs1, null);
        }
        
        /// <remarks/>
        public void getChangedCIsAsync(getChangedCIs getChangedCIs1, object userState) {
            if ((this.getChangedCIsOperationCompleted == null)) {
                this.getChangedCIsOperationCompleted = new System.Threading.SendOrPostCallback(this.OngetChangedCIsOperationCompleted);
            }
            this.InvokeAsync("getChangedCIs", new object[] {
                        getChangedCIs1}, this.getChangedCIsOperationCompleted, userState);
        }
        
        private void OngetChangedCIsOperationCompleted(object arg) {
            if ((this.getChangedCIsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.getChangedCIsCompleted(this, new getChangedCIsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("deleteCIsAndRelations", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: System.Xml.Serialization.XmlElementAttribute("deleteCIsAndRelationsResponse", Namespace="http://schemas.hp.com/ucmdb/1/params/update")]
        public deleteCIsAndRelationsResponse deleteCIsAndRelations([System.Xml.Serialization.XmlElementAttribute("deleteCIsAndRelations", Namespace="http://schemas.hp.com/ucmdb/1/params/update")] deleteCIsAndRelations deleteCIsAndRelations1) {
            object[] results = this.Invoke("deleteCIsAndRelations", new object[] {
                        deleteCIsAndRelations1});
            return ((deleteCIsAndRelationsResponse)(results[0]));
        }
        
        /// <remarks/>
        public void deleteCIsAndRelationsAsync(deleteCIsAndRelations deleteCIsAndRelations1) {
            this.deleteCIsAndRelationsAsync(deleteCIsAndRelations1, null);
        }
        
        /// <remarks/>
        public void deleteCIsAndRelationsAsync(deleteCIsAndRelations deleteCIsAndRelations1, object userState) {
            if ((this.deleteCIsAndRelationsOperationCompleted == null)) {
                this.deleteCIsAndRelationsOperationCompleted = new System.Threading.SendOrPostCallback(this.OndeleteCIsAndRelationsOperationCompleted);
            }
            this.InvokeAsync("deleteCIsAndRelations", new object[] {
                        deleteCIsAndRelations1}, this.deleteCIsAndRelationsOperationCompleted, userState);
        }
        
        private void OndeleteCIsAndRelationsOperationCompleted(object arg) {
            if ((this.deleteCIsAndRelationsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.deleteCIsAndRelationsCompleted(this, new deleteCIsAndRelationsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("getImpactPath", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: System.Xml.Serialization.XmlElementAttribute("getImpactPathResponse", Namespace="http://schemas.hp.com/ucmdb/1/params/impact")]
        public getImpactPathResponse getImpactPath([System.Xml.Serialization.XmlElementAttribute("getImpactPath", Namespace="http://schemas.hp.com/ucmdb/1/params/impact")] getImpactPath getImpactPath1) {
            object[] results = this.Invoke("getImpactPath", new object[] {
                        getImpactPath1});
            return ((getImpactPathResponse)(results[0]));
        }
        
        /// <remarks/>
        public void getImpactPathAsync(getImpactPath getImpactPath1) {
            this.getImpactPathAsync(getImpactPath1, null);
        }
        
        /// <remarks/>
        public void getImpactPathAsync(getImpactPath getImpactPath1, object userState) {
            if ((this.getImpactPathOperationCompleted == null)) {
                this.getImpactPathOperationCompleted = new System.Threading.SendOrPostCallback(this.OngetImpactPathOperationCompleted);
            }
            this.InvokeAsync("getImpactPath", new object[] {
                        getImpactPath1}, this.getImpactPathOperationCompleted, userState);
        }
        
        private void OngetImpactPathOperationCompleted(object arg) {
            if ((this.getImpactPathCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.getImpactPathCompleted(this, new getImpactPathCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("addCIsAndRelations", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: System.Xml.Serialization.XmlElementAttribute("addCIsAndRelationsResponse", Namespace="http://schemas.hp.com/ucmdb/1/params/update")]
        public addCIsAndRelationsResponse addCIsAndRelations([System.Xml.Serialization.XmlElementAttribute("addCIsAndRelations", Namespace="http://schemas.hp.com/ucmdb/1/params/update")] addCIsAndRelations addCIsAndRelations1) {
            object[] results = this.Invoke("addCIsAndRelations", new object[] {
                        addCIsAndRelations1});
            return ((addCIsAndRelationsResponse)(results[0]));
        }
        
        /// <remarks/>
        public void addCIsAndRelationsAsync(addCIsAndRelations addCIsAndRelations1) {
            this.addCIsAndRelationsAsync(addCIsAndRelations1, null);
        }
        
        /// <remarks/>
        public void addCIsAndRelationsAsync(addCIsAndRelations addCIsAndRelations1, object userState) {
            if ((this.addCIsAndRelationsOperationCompleted == null)) {
                this.addCIsAndRelationsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnaddCIsAndRelationsOperationCompleted);
            }
            this.InvokeAsync("addCIsAndRelations", new object[] {
                        addCIsAndRelations1}, this.addCIsAndRelationsOperationCompleted, userState);
        }
        
        private void OnaddCIsAndRelationsOperationCompleted(object arg) {
            if ((this.addCIsAndRelationsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.addCIsAndRelationsCompleted(this, new addCIsAndRelationsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("getCIsByType", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: System.Xml.Serialization.XmlElementAttribute("getCIsByTypeResponse", Namespace="http://schemas.hp.com/ucmdb/1/params/query")]
        public getCIsByTypeResponse getCIsByType([System.Xml.Serialization.XmlElementAttribute("getCIsByType", Namespace="http://schemas.hp.com/ucmdb/1/params/query")] getCIsByType getCIsByType1) {
            object[] results = this.Invoke("getCIsByType", new object[] {
                        getCIsByType1});
            return ((getCIsByTypeResponse)(results[0]));
        }
        
        /// <remarks/>
        public void getCIsByTypeAsync(getCIsByType getCIsByType1) {
            this.getCIsByTypeAsync(getCIsByType1, null);
        }
        
        /// <remarks/>
        public void getCIsByTypeAsync(getCIsByType getCIsByType1, object userState) {
            if ((this.getCIsByTypeOperationCompleted == null)) {
                this.getCIsByTypeOperationCompleted = new System.Threading.SendOrPostCallback(this.OngetCIsByTypeOperationCompleted);
            }
            this.InvokeAsync("getCIsByType", new object[] {
                        getCIsByType1}, this.getCIsByTypeOperationCompleted, userState);
        }
        
        private void OngetCIsByTypeOperationCompleted(object arg) {
            if ((this.getCIsByTypeCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.getCIsByTypeCompleted(this, new getCIsByTypeCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("getQueryNameOfView", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: System.Xml.Serialization.XmlElementAttribute("getQueryNameOfViewResponse", Namespace="http://schemas.hp.com/ucmdb/1/params/query")]
        public getQueryNameOfViewResponse getQueryNameOfView([System.Xml.Serialization.XmlElementAttribute("getQueryNameOfView", Namespace="http://schemas.hp.com/ucmdb/1/params/query")] getQueryNameOfView getQueryNameOfView1) {
            object[] results = this.Invoke("getQueryNameOfView", new object[] {
                        getQueryNameOfView1});
            return ((getQueryNameOfViewResponse)(results[0]));
        }
        
        /// <remarks/>
        public void getQueryNameOfViewAsync(getQueryNameOfView getQueryNameOfView1) {
            this.getQueryNameOfViewAsync(getQueryNameOfView1, null);
        }
        
        /// <remarks/>
        public void getQueryNameOfViewAsync(getQueryNameOfView getQueryNameOfView1, object userState) {
            if ((this.getQueryNameOfViewOperationCompleted == null)) {
                this.getQueryNameOfViewOperationCompleted = new System.Threading.SendOrPostCallback(this.OngetQueryNameOfViewOperationCompleted);
            }
            this.InvokeAsync("getQueryNameOfView", new object[] {
                        getQueryNameOfView1}, this.getQueryNameOfViewOperationCompleted, userState);
        }
        
        private void OngetQueryNameOfViewOperationCompleted(object arg) {
            if ((this.getQueryNameOfViewCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.getQueryNameOfViewCompleted(this, new getQueryNameOfViewCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("executeTopologyQueryByNameWithParameters", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: System.Xml.Serialization.XmlElementAttribute("executeTopologyQueryByNameWithParametersResponse", Namespace="http://schemas.hp.com/ucmdb/1/params/query")]
        public executeTopologyQueryByNameWithParametersResponse executeTopologyQueryByNameWithParameters([System.Xml.Serialization.XmlElementAttribute("executeTopologyQueryByNameWithParameters", Namespace="http://schemas.hp.com/ucmdb/1/params/query")] executeTopologyQueryByNameWithParameters executeTopologyQueryByNameWithParameters1) {
            object[] results = this.Invoke("executeTopologyQueryByNameWithParameters", new object[] {
                        executeTopologyQueryByNameWithParameters1});
            return ((executeTopologyQueryByNameWithParametersResponse)(results[0]));
        }
        
        /// <remarks/>
        public void executeTopologyQueryByNameWithParametersAsync(executeTopologyQueryByNameWithParameters executeTopologyQueryByNameWithParameters1) {
            this.executeTopologyQueryByNameWithParametersAsync(executeTopologyQueryByNameWithParameters1, null);
        }
        
        /// <remarks/>
        public void executeTopologyQueryByNameWithParametersAsync(executeTopologyQueryByNameWithParameters executeTopologyQueryByNameWithParameters1, object userState) {
            if ((this.executeTopologyQueryByNameWithParametersOperationCompleted == null)) {
                this.executeTopologyQueryByNameWithParametersOperationCompleted = new System.Threading.SendOrPostCallback(this.OnexecuteTopologyQueryByNameWithParametersOperationCompleted);
            }
            this.InvokeAsync("executeTopologyQueryByNameWithParameters", new object[] {
                        executeTopologyQueryByNameWithParameters1}, this.executeTopologyQueryByNameWithParametersOperationCompleted, userState);
        }
        
        private void OnexecuteTopologyQueryByNameWithParametersOperationCompleted(object arg) {
            if ((this.executeTopologyQueryByNameWithParametersCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.executeTopologyQueryByNameWithParametersCompleted(this, new executeTopologyQueryByNameWithParametersCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("getRelationsById", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: System.Xml.Serialization.XmlElementAttribute("getRelationsByIdResponse", Namespace="http://schemas.hp.com/ucmdb/1/params/query")]
        public getRelationsByIdResponse getRelationsById([System.Xml.Serialization.XmlElementAttribute("getRelationsById", Namespace="http://schemas.hp.com/ucmdb/1/params/query")] getRelationsById getRelationsById1) {
            object[] results = this.Invoke("getRelationsById", new object[] {
                        getRelationsById1});
            return ((getRelationsByIdResponse)(results[0]));
        }
        
        /// <remarks/>
        public void getRelationsByIdAsync(getRelationsById getRelationsById1) {
            this.getRelationsByIdAsync(getRelationsById1, null);
        }
        
        /// <remarks/>
        public void getRelationsByIdAsync(getRelationsById getRelationsById1, object userState) {
            if ((this.getRelationsByIdOperationCompleted == null)) {
                this.getRelationsByIdOperationCompleted = new System.Threading.SendOrPostCallback(this.OngetRelationsByIdOperationCompleted);
            }
            this.InvokeAsync("getRelationsById", new object[] {
                        getRelationsById1}, this.getRelationsByIdOperationCompleted, userState);
        }
        
        private void OngetRelationsByIdOperationCompleted(object arg) {
            if ((this.getRelationsByIdCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.getRelationsByIdCompleted(this, new getRelationsByIdCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("getTopologyQueryResultCountByName", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: System.Xml.Serialization.XmlElementAttribute("getTopologyQueryResultCountByNameResponse", Namespace="http://schemas.hp.com/ucmdb/1/params/query")]
        public getTopologyQueryResultCountByNameResponse getTopologyQueryResultCountByName([System.Xml.Serialization.XmlElementAttribute("getTopologyQueryResultCountByName", Namespace="http://schemas.hp.com/ucmdb/1/params/query")] getTopologyQueryResultCountByName getTopologyQueryResultCountByName1) {
            object[] results = this.Invoke("getTopologyQueryResultCountByName", new object[] {
                        getTopologyQueryResultCountByName1});
            return ((getTopologyQueryResultCountByNameResponse)(results[0]));
        }
        
        /// <remarks/>
        public void getTopologyQueryResultCountByNameAsync(getTopologyQueryResultCountByName getTopologyQueryResultCountByName1) {
            this.getTopologyQueryResultCountByNameAsync(getTopologyQueryResultCountByName1, null);
        }
        
        /// <remarks/>
        public void getTopologyQueryResultCountByNameAsync(getTopologyQueryResultCountByName getTopologyQueryResultCountByName1, object userState) {
            if ((this.getTopologyQueryResultCountByNameOperationCompleted == null)) {
                this.getTopologyQueryResultCountByNameOperationCompleted = new System.Threading.SendOrPostCallback(this.OngetTopologyQueryResultCountByNameOperationCompleted);
            }
            this.InvokeAsync("getTopologyQueryResultCountByName", new object[] {
                        getTopologyQueryResultCountByName1}, this.getTopologyQueryResultCountByNameOperationCompleted, userState);
        }
        
        private void OngetTopologyQueryResultCountByNameOperationCompleted(object arg) {
            if ((this.getTopologyQueryResultCountByNameCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.getTopologyQueryResultCountByNameCompleted(this, new getTopologyQueryResultCountByNameCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("updateCIsAndRelations", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: System.Xml.Serialization.XmlArrayAttribute("updateCIsAndRelationsResponse", Namespace="http://schemas.hp.com/ucmdb/1/params/update")]
        [return: System.Xml.Serialization.XmlArrayItemAttribute("CreatedIDsMap", IsNullable=false)]
        public ClientIDToCmdbID[] updateCIsAndRelations([System.Xml.Serialization.XmlElementAttribute("updateCIsAndRelations", Namespace="http://schemas.hp.com/ucmdb/1/params/update")] updateCIsAndRelations updateCIsAndRelations1) {
            object[] results = this.Invoke("updateCIsAndRelations", new object[] {
                        updateCIsAndRelations1});
            return ((ClientIDToCmdbID[])(results[0]));
        }
        
        /// <remarks/>
        public void updateCIsAndRelationsAsync(updateCIsAndRelations updateCIsAndRelations1) {
            this.updateCIsAndRelationsAsync(updateCIsAndRelations1, null);
        }
        
        /// <remarks/>
        public void updateCIsAndRelationsAsync(updateCIsAndRelations updateCIsAndRelations1, object userState) {
            if ((this.updateCIsAndRelationsOperationCompleted == null)) {
                this.updateCIsAndRelationsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnupdateCIsAndRelationsOperationCompleted);
            }
            this.InvokeAsync("updateCIsAndRelations", new object[] {
                        updateCIsAndRelations1}, this.updateCIsAndRelationsOperationCompleted, userState);
        }
        
        private void OnupdateCIsAndRelationsOperationCompleted(object arg) {
            if ((this.updateCIsAndRelationsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.updateCIsAndRelationsCompleted(this, new updateCIsAndRelationsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("calculateImpact", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: System.Xml.Serialization.XmlElementAttribute("calculateImpactResponse", Namespace="http://schemas.hp.com/ucmdb/1/params/impact")]
        public calculateImpactResponse calculateImpact([System.Xml.Serialization.XmlElementAttribute("calculateImpact", Namespace="http://schemas.hp.com/ucmdb/1/params/impact")] calculateImpact calculateImpact1) {
            object[] results = this.Invoke("calculateImpact", new object[] {
                        calculateImpact1});
            return ((calculateImpactResponse)(results[0]));
        }
        
        /// <remarks/>
        public void calculateImpactAsync(calculateImpact calculateImpact1) {
            this.calculateImpactAsync(calculateImpact1, null);
        }
        
        /// <remarks/>
        public void calculateImpactAsync(calculateImpact calculateImpact1, object userState) {
            if ((this.calculateImpactOperationCompleted == null)) {
                this.calculateImpactOperationCompleted = new System.Threading.SendOrPostCallback(this.OncalculateImpactOperationCompleted);
            }
            this.InvokeAsync("calculateImpact", new object[] {
                        calculateImpact1}, this.calculateImpactOperationCompleted, userState);
        }
        
        private void OncalculateImpactOperationCompleted(object arg) {
            if ((this.calculateImpactCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.calculateImpactCompleted(this, new calculateImpactCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("getImpactRulesByNamePrefix", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: System.Xml.Serialization.XmlElementAttribute("getImpactRulesByNamePrefixResponse", Namespace="http://schemas.hp.com/ucmdb/1/params/impact")]
        public getImpactRulesByNamePrefixResponse getImpactRulesByNamePrefix([System.Xml.Serialization.XmlElementAttribute("getImpactRulesByNamePrefix", Namespace="http://schemas.hp.com/ucmdb/1/params/impact")] getImpactRulesByNamePrefix getImpactRulesByNamePrefix1) {
            object[] results = this.Invoke("getImpactRulesByNamePrefix", new object[] {
                        getImpactRulesByNamePrefix1});
            return ((getImpactRulesByNamePrefixResponse)(results[0]));
        }
        
        /// <remarks/>
        public void getImpactRulesByNamePrefixAsync(getImpactRulesByNamePrefix getImpactRulesByNamePrefix1) {
            this.getImpactRulesByNamePrefixAsync(getImpactRulesByNamePrefix1, null);
        }
        
        /// <remarks/>
        public void getImpactRulesByNamePrefixAsync(getImpactRulesByNamePrefix getImpactRulesByNamePrefix1, object userState) {
            if ((this.getImpactRulesByNamePrefixOperationCompleted == null)) {
                this.getImpactRulesByNamePrefixOperationCompleted = new System.Threading.SendOrPostCallback(this.OngetImpactRulesByNamePrefixOperationCompleted);
            }
            this.InvokeAsync("getImpactRulesByNamePrefix", new object[] {
                        getImpactRulesByNamePrefix1}, this.getImpactRulesByNamePrefixOperationCompleted, userState);
        }
        
        private void OngetImpactRulesByNamePrefixOperationCompleted(object arg) {
            if ((this.getImpactRulesByNamePrefixCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.getImpactRulesByNamePrefixCompleted(this, new getImpactRulesByNamePrefixCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("getImpactRulesByGroupName", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: System.Xml.Serialization.XmlElementAttribute("getImpactRulesByGroupNameResponse", Namespace="http://schemas.hp.com/ucmdb/1/params/impact")]
        public getImpactRulesByGroupNameResponse getImpactRulesByGroupName([System.Xml.Serialization.XmlElementAttribute("getImpactRulesByGroupName", Namespace="http://schemas.hp.com/ucmdb/1/params/impact")] getImpactRulesByGroupName getImpactRulesByGroupName1) {
            object[] results = this.Invoke("getImpactRulesByGroupName", new object[] {
                        getImpactRulesByGroupName1});
            return ((getImpactRulesByGroupNameResponse)(results[0]));
        }
        
        /// <remarks/>
        public void getImpactRulesByGroupNameAsync(getImpactRulesByGroupName getImpactRulesByGroupName1) {
            this.getImpactRulesByGroupNameAsync(getImpactRulesByGroupName1, null);
        }
        
        /// <remarks/>
        public void getImpactRulesByGroupNameAsync(getImpactRulesByGroupName getImpactRulesByGroupName1, object userState) {
            if ((this.getImpactRulesByGroupNameOperationCompleted == null)) {
                this.getImpactRulesByGroupNameOperationCompleted = new System.Threading.SendOrPostCallback(this.OngetImpactRulesByGroupNameOperationCompleted);
            }
            this.InvokeAsync("getImpactRulesByGroupName", new object[] {
                        getImpactRulesByGroupName1}, this.getImpactRulesByGroupNameOperationCompleted, userState);
        }
        
        private void OngetImpactRulesByGroupNameOperationCompleted(object arg) {
            if ((this.getImpactRulesByGroupNameCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.getImpactRulesByGroupNameCompleted(this, new getImpactRulesByGroupNameCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("pullChunkResult", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: System.Xml.Serialization.XmlElementAttribute("pullTopologyMapChunksResponse", Namespace="http://schemas.hp.com/ucmdb/1/params/query")]
        public pullTopologyMapChunksResponse pullTopologyMapChunks([System.Xml.Serialization.XmlElementAttribute("pullTopologyMapChunks", Namespace="http://schemas.hp.com/ucmdb/1/params/query")] pullTopologyMapChunks pullTopologyMapChunks1) {
            object[] results = this.Invoke("pullTopologyMapChunks", new object[] {
                        pullTopologyMapChunks1});
            return ((pullTopologyMapChunksResponse)(results[0]));
        }
        
        /// <remarks/>
        public void pullTopologyMapChunksAsync(pullTopologyMapChunks pullTopologyMapChunks1) {
            this.pullTopologyMapChunksAsync(pullTopologyMapChunks1, null);
        }
        
        /// <remarks/>
        public void pullTopologyMapChunksAsync(pullTopologyMapChunks pullTopologyMapChunks1, object userState) {
            if ((this.pullTopologyMapChunksOperationCompleted == null)) {
                this.pullTopologyMapChunksOperationCompleted = new System.Threading.SendOrPostCallback(this.OnpullTopologyMapChunksOperationCompleted);
            }
            this.InvokeAsync("pullTopologyMapChunks", new object[] {
                        pullTopologyMapChunks1}, this.pullTopologyMapChunksOperationCompleted, userState);
        }
        
        private void OnpullTopologyMapChunksOperationCompleted(object arg) {
            if ((this.pullTopologyMapChunksCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.pullTopologyMapChunksCompleted(this, new pullTopologyMapChunksCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("getCIsById", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: System.Xml.Serialization.XmlElementAttribute("getCIsByIdResponse", Namespace="http://schemas.hp.com/ucmdb/1/params/query")]
        public getCIsByIdResponse getCIsById([System.Xml.Serialization.XmlElementAttribute("getCIsById", Namespace="http://schemas.hp.com/ucmdb/1/params/query")] getCIsById getCIsById1) {
            object[] results = this.Invoke("getCIsById", new object[] {
                        getCIsById1});
            return ((getCIsByIdResponse)(results[0]));
        }
        
        /// <remarks/>
        public void getCIsByIdAsync(getCIsById getCIsById1) {
            this.getCIsByIdAsync(getCIsById1, null);
        }
        
        /// <remarks/>
        public void getCIsByIdAsync(getCIsById getCIsById1, object userState) {
            if ((this.getCIsByIdOperationCompleted == null)) {
                this.getCIsByIdOperationCompleted = new System.Threading.SendOrPostCallback(this.OngetCIsByIdOperationCompleted);
            }
            this.InvokeAsync("getCIsById", new object[] {
                        getCIsById1}, this.getCIsByIdOperationCompleted, userState);
        }
        
        private void OngetCIsByIdOperationCompleted(object arg) {
            if ((this.getCIsByIdCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.getCIsByIdCompleted(this, new getCIsByIdCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("executeTopologyQueryWithParameters", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: System.Xml.Serialization.XmlElementAttribute("executeTopologyQueryWithParametersResponse", Namespace="http://schemas.hp.com/ucmdb/1/params/query")]
        public executeTopologyQueryByNameWithParametersResponse executeTopologyQueryWithParameters([System.Xml.Serialization.XmlElementAttribute("executeTopologyQueryWithParameters", Namespace="http://schemas.hp.com/ucmdb/1/params/query")] executeTopologyQueryWithParameters executeTopologyQueryWithParameters1) {
            object[] results = this.Invoke("executeTopologyQueryWithParameters", new object[] {
                        executeTopologyQueryWithParameters1});
            return ((executeTopologyQueryByNameWithParametersResponse)(results[0]));
        }
        
        /// <remarks/>
        public void executeTopologyQueryWithParametersAsync(executeTopologyQueryWithParameters executeTopologyQueryWithParameters1) {
            this.executeTopologyQueryWithParametersAsync(executeTopologyQueryWithParameters1, null);
        }
        
        /// <remarks/>
        public void executeTopologyQueryWithParametersAsync(executeTopologyQueryWithParameters executeTopologyQueryWithParameters1, object userState) {
            if ((this.executeTopologyQueryWithParametersOperationCompleted == null)) {
                this.executeTopologyQueryWithParametersOperationCompleted = new System.Threading.SendOrPostCallback(this.OnexecuteTopologyQueryWithParametersOperationCompleted);
            }
            this.InvokeAsync("executeTopologyQueryWithParameters", new object[] {
                        executeTopologyQueryWithParameters1}, this.executeTopologyQueryWithParametersOperationCompleted, userState);
        }
        
        private void OnexecuteTopologyQueryWithParametersOperationCompleted(object arg) {
            if ((this.executeTopologyQueryWithParametersCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.executeTopologyQueryWithParametersCompleted(this, new executeTopologyQueryWithParametersCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("getFilteredCIsByType", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: System.Xml.Serialization.XmlElementAttribute("getFilteredCIsByTypeResponse", Namespace="http://schemas.hp.com/ucmdb/1/params/query")]
        public getFilteredCIsByTypeResponse getFilteredCIsByType([System.Xml.Serialization.XmlElementAttribute("getFilteredCIsByType", Namespace="http://schemas.hp.com/ucmdb/1/params/query")] getFilteredCIsByType getFilteredCIsByType1) {
            object[] results = this.Invoke("getFilteredCIsByType", new object[] {
                        getFilteredCIsByType1});
            return ((getFilteredCIsByTypeResponse)(results[0]));
        }
        
        /// <remarks/>
        public void getFilteredCIsByTypeAsync(getFilteredCIsByType getFilteredCIsByType1) {
            this.getFilteredCIsByTypeAsync(getFilteredCIsByType1, null);
        }
        
        /// <remarks/>
        public void getFilteredCIsByTypeAsync(getFilteredCIsByType getFilteredCIsByType1, object userState) {
            if ((this.getFilteredCIsByTypeOperationCompleted == null)) {
                this.getFilteredCIsByTypeOperationCompleted = new System.Threading.SendOrPostCallback(this.OngetFilteredCIsByTypeOperationCompleted);
            }
            this.InvokeAsync("getFilteredCIsByType", new object[] {
                        getFilteredCIsByType1}, this.getFilteredCIsByTypeOperationCompleted, userState);
        }
        
        private void OngetFilteredCIsByTypeOperationCompleted(object arg) {
            if ((this.getFilteredCIsByTypeCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.getFilteredCIsByTypeCompleted(this, new getFilteredCIsByTypeCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("getTopologyQueryExistingResultByName", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: System.Xml.Serialization.XmlElementAttribute("getTopologyQueryExistingResultByNameResponse", Namespace="http://schemas.hp.com/ucmdb/1/params/query")]
        public getTopologyQueryExistingResultByNameResponse getTopologyQueryExistingResultByName([System.Xml.Serialization.XmlElementAttribute("getTopologyQueryExistingResultByName", Namespace="http://schemas.hp.com/ucmdb/1/params/query")] getTopologyQueryExistingResultByName getTopologyQueryExistingResultByName1) {
            object[] results = this.Invoke("getTopologyQueryExistingResultByName", new object[] {
                        getTopologyQueryExistingResultByName1});
            return ((getTopologyQueryExistingResultByNameResponse)(results[0]));
        }
        
        /// <remarks/>
        public void getTopologyQueryExistingResultByNameAsync(getTopologyQueryExistingResultByName getTopologyQueryExistingResultByName1) {
            this.getTopologyQueryExistingResultByNameAsync(getTopologyQueryExistingResultByName1, null);
        }
        
        /// <remarks/>
        public void getTopologyQueryExistingResultByNameAsync(getTopologyQueryExistingResultByName getTopologyQueryExistingResultByName1, object userState) {
            if ((this.getTopologyQueryExistingResultByNameOperationCompleted == null)) {
                this.getTopologyQueryExistingResultByNameOperationCompleted = new System.Threading.SendOrPostCallback(this.OngetTopologyQueryExistingResultByNameOperationCompleted);
            }
            this.InvokeAsync("getTopologyQueryExistingResultByName", new object[] {
                        getTopologyQueryExistingResultByName1}, this.getTopologyQueryExistingResultByNameOperationCompleted, userState);
        }
        
        private void OngetTopologyQueryExistingResultByNameOperationCompleted(object arg) {
            if ((this.getTopologyQueryExistingResultByNameCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.getTopologyQueryExistingResultByNameCompleted(this, new getTopologyQueryExistingResultByNameCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:getAllClassesHierarchy", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: System.Xml.Serialization.XmlElementAttribute("getAllClassesHierarchyResponse", Namespace="http://schemas.hp.com/ucmdb/1/params/classmodel")]
        public getAllClassesHierarchyResponse getAllClassesHierarchy([System.Xml.Serialization.XmlElementAttribute("getAllClassesHierarchy", Namespace="http://schemas.hp.com/ucmdb/1/params/classmodel")] getAllClassesHierarchy getAllClassesHierarchy1) {
            object[] results = this.Invoke("getAllClassesHierarchy", new object[] {
                        getAllClassesHierarchy1});
            return ((getAllClassesHierarchyResponse)(results[0]));
        }
        
        /// <remarks/>
        public void getAllClassesHierarchyAsync(getAllClassesHierarchy getAllClassesHierarchy1) {
            this.getAllClassesHierarchyAsync(getAllClassesHierarchy1, null);
        }
        
        /// <remarks/>
        public void getAllClassesHierarchyAsync(getAllClassesHierarchy getAllClassesHierarchy1, object userState) {
            if ((this.getAllClassesHierarchyOperationCompleted == null)) {
                this.getAllClassesHierarchyOperationCompleted = new System.Threading.SendOrPostCallback(this.OngetAllClassesHierarchyOperationCompleted);
            }
            this.InvokeAsync("getAllClassesHierarchy", new object[] {
                        getAllClassesHierarchy1}, this.getAllClassesHierarchyOperationCompleted, userState);
        }
        
        private void OngetAllClassesHierarchyOperationCompleted(object arg) {
            if ((this.getAllClassesHierarchyCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.getAllClassesHierarchyCompleted(this, new getAllClassesHierarchyCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:getCINeighbours", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: System.Xml.Serialization.XmlElementAttribute("getCINeighboursResponse", Namespace="http://schemas.hp.com/ucmdb/1/params/query")]
        public getCINeighboursResponse getCINeighbours([System.Xml.Serialization.XmlElementAttribute("getCINeighbours", Namespace="http://schemas.hp.com/ucmdb/1/params/query")] getCINeighbours getCINeighbours1) {
            object[] results = this.Invoke("getCINeighbours", new object[] {
                        getCINeighbours1});
            return ((getCINeighboursResponse)(results[0]));
        }
        
        /// <remarks/>
        public void getCINeighboursAsync(getCINeighbours getCINeighbours1) {
            this.getCINeighboursAsync(getCINeighbours1, null);
        }
        
        /// <remarks/>
        public void getCINeighboursAsync(getCINeighbours getCINeighbours1, object userState) {
            if ((this.getCINeighboursOperationCompleted == null)) {
                this.getCINeighboursOperationCompleted = new System.Threading.SendOrPostCallback(this.OngetCINeighboursOperationCompleted);
            }
            this.InvokeAsync("getCINeighbours", new object[] {
                        getCINeighbours1}, this.getCINeighboursOperationCompleted, userState);
        }
        
        private void OngetCINeighboursOperationCompleted(object arg) {
            if ((this.getCINeighboursCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.getCINeighboursCompleted(this, new getCINeighboursCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:getCmdbClassDefinition", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: System.Xml.Serialization.XmlElementAttribute("getCmdbClassDefinitionResponse", Namespace="http://schemas.hp.com/ucmdb/1/params/classmodel")]
        public getCmdbClassDefinitionResponse getCmdbClassDefinition([System.Xml.Serialization.XmlElementAttribute("getCmdbClassDefinition", Namespace="http://schemas.hp.com/ucmdb/1/params/classmodel")] getCmdbClassDefinition getCmdbClassDefinition1) {
            object[] results = this.Invoke("getCmdbClassDefinition", new object[] {
                        getCmdbClassDefinition1});
            return ((getCmdbClassDefinitionResponse)(results[0]));
        }
        
        /// <remarks/>
        public void getCmdbClassDefinitionAsync(getCmdbClassDefinition getCmdbClassDefinition1) {
            this.getCmdbClassDefinitionAsync(getCmdbClassDefinition1, null);
        }
        
        /// <remarks/>
        public void getCmdbClassDefinitionAsync(getCmdbClassDefinition getCmdbClassDefinition1, object userState) {
            if ((this.getCmdbClassDefinitionOperationCompleted == null)) {
                this.getCmdbClassDefinitionOperationCompleted = new System.Threading.SendOrPostCallback(this.OngetCmdbClassDefinitionOperationCompleted);
            }
            this.InvokeAsync("getCmdbClassDefinition", new object[] {
                        getCmdbClassDefinition1}, this.getCmdbClassDefinitionOperationCompleted, userState);
        }
        
        private void OngetCmdbClassDefinitionOperationCompleted(object arg) {
            if ((this.getCmdbClassDefinitionCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.getCmdbClassDefinitionCompleted(this, new getCmdbClassDefinitionCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("executeTopologyQueryByName", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: System.Xml.Serialization.XmlElementAttribute("executeTopologyQueryByNameResponse", Namespace="http://schemas.hp.com/ucmdb/1/params/query")]
        public executeTopologyQueryByNameResponse executeTopologyQueryByName([System.Xml.Serialization.XmlElementAttribute("executeTopologyQueryByName", Namespace="http://schemas.hp.com/ucmdb/1/params/query")] executeTopologyQueryByName executeTopologyQueryByName1) {
            object[] results = this.Invoke("executeTopologyQueryByName", new object[] {
                        executeTopologyQueryByName1});
            return ((executeTopologyQueryByNameResponse)(results[0]));
        }
        
        /// <remarks/>
        public void executeTopologyQueryByNameAsync(executeTopologyQueryByName executeTopologyQueryByName1) {
            this.executeTopologyQueryByNameAsync(executeTopologyQueryByName1, null);
        }
        
        /// <remarks/>
        public void executeTopologyQueryByNameAsync(executeTopologyQueryByName executeTopologyQueryByName1, object userState) {
            if ((this.executeTopologyQueryByNameOperationCompleted == null)) {
                this.executeTopologyQueryByNameOperationCompleted = new System.Threading.SendOrPostCallback(this.OnexecuteTopologyQueryByNameOperationCompleted);
            }
            this.InvokeAsync("executeTopologyQueryByName", new object[] {
                        executeTopologyQueryByName1}, this.executeTopologyQueryByNameOperationCompleted, userState);
        }
        
        private void OnexecuteTopologyQueryByNameOperationCompleted(object arg) {
            if ((this.executeTopologyQueryByNameCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.executeTopologyQueryByNameCompleted(this, new executeTopologyQueryByNameCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        public new void CancelAsync(object userState) {
            base.CancelAsync(userState);
        }
        
        private bool IsLocalFileSystemWebService(string url) {
            if (((url == null) 
                        || (url == string.Empty))) {
                return false;
            }
            System.Uri wsUri = new System.Uri(url);
            if (((wsUri.Port >= 1024) 
                        && (string.Compare(wsUri.Host, "localHost", System.StringComparison.OrdinalIgnoreCase) == 0))) {
                return true;
            }
            return false;
        }
    }
}
