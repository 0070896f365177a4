// Data classes of the uCMDB web service proxy (UcmdbService.cs), as its Web Reference declares them:
// the types the staging reads and writes carry their members and XML names; a type named only in a
// signature or an [XmlInclude] of the proxy is a bare class.
namespace Welrotec.Importer.Staging.HPuCMDB.wrCMDB {
    using System;
    using System.Xml.Serialization;

    /// <summary>
    /// XmlSerializer uses each property name as its element name, so callerApplication is written
    /// with exactly that casing in this type's namespace, and renaming the property changes the XML
    /// on the wire.
    /// </summary>
    [XmlType(Namespace="http://schemas.hp.com/ucmdb/1/types")]
    public class CmdbContext {
        public string callerApplication { get; set; }
    }

    [XmlType(Namespace="http://schemas.hp.com/ucmdb/1/types")]
    public class ID {
        /// <summary>
        /// XmlText puts Value in the element's text content, so an ID is a single element with text
        /// and no child elements.
        /// </summary>
        [XmlText]
        public string Value { get; set; }
    }

    [XmlType(Namespace="http://schemas.hp.com/ucmdb/1/types")]
    public class ChunkInfo {
        /// <summary>
        /// A non-nullable int, so a missing numberOfChunks element deserialises as 0.
        /// </summary>
        public int numberOfChunks { get; set; }
        public string chunksKey { get; set; }
    }

    [XmlType(Namespace="http://schemas.hp.com/ucmdb/1/types")]
    public class ChunkRequest {
        public ChunkInfo chunkInfo { get; set; }
        /// <summary>
        /// Sent together with chunkInfo; nothing in this type checks the number against
        /// numberOfChunks.
        /// </summary>
        public int chunkNumber { get; set; }
    }

    /// <summary>
    /// XmlRoot lets a TopologyMap be serialised on its own as a root element in the types
    /// namespace, as well as appearing as a member of the response types.
    /// </summary>
    [XmlType(Namespace="http://schemas.hp.com/ucmdb/1/types")]
    [XmlRoot(Namespace="http://schemas.hp.com/ucmdb/1/types")]
    public class TopologyMap {
        /// <summary>
        /// Written as a CINodes wrapper element with one CINode element per entry; with
        /// IsNullable=false a null entry is not written as an xsi:nil element.
        /// </summary>
        [XmlArrayItem("CINode", IsNullable=false)]
        public CINode[] CINodes { get; set; }
        /// <summary>
        /// Same wrapper pattern: the wrapper element is relationNodes and each item is
        /// relationNode.
        /// </summary>
        [XmlArrayItem("relationNode", IsNullable=false)]
        public RelationNode[] relationNodes { get; set; }
    }

    [XmlType(Namespace="http://schemas.hp.com/ucmdb/1/types")]
    public class CINode {
        public string label { get; set; }
        [XmlArrayItem("CI", IsNullable=false)]
        public CI[] CIs { get; set; }
    }

    [XmlType(Namespace="http://schemas.hp.com/ucmdb/1/types")]
    public class RelationNode {
        public string label { get; set; }
        [XmlArrayItem("relation", IsNullable=false)]
        public Relation[] relations { get; set; }
    }

    [XmlType(Namespace="http://schemas.hp.com/ucmdb/1/types")]
    public class CI {
        /// <summary>
        /// ID is both the property name and its type, so the element is named ID and holds the
        /// identifier as its text.
        /// </summary>
        public ID ID { get; set; }
        public string type { get; set; }
        /// <summary>
        /// props is null when its element is absent, and each typed array inside it is null or
        /// filled independently of the others.
        /// </summary>
        public CIProperties props { get; set; }
    }

    [XmlType(Namespace="http://schemas.hp.com/ucmdb/1/types")]
    public class Relation {
        public ID ID { get; set; }
        public string type { get; set; }
        public CIProperties props { get; set; }
        /// <summary>
        /// end1ID and end2ID use the same ID type as CI.ID, each holding an identifier as element
        /// text.
        /// </summary>
        public ID end1ID { get; set; }
        public ID end2ID { get; set; }
    }

    /// <summary>
    /// This type and the property types below use the props namespace, which differs from the
    /// namespace of CI and Relation, so the namespaces must match exactly for deserialisation to
    /// fill them. Properties are grouped by value type, one array per type.
    /// </summary>
    [XmlType(Namespace="http://schemas.hp.com/ucmdb/1/types/props")]
    public class CIProperties {
        [XmlArrayItem("strProp", IsNullable=false)]
        public StrProp[] strProps { get; set; }
        [XmlArrayItem("intProp", IsNullable=false)]
        public IntProp[] intProps { get; set; }
        [XmlArrayItem("longProp", IsNullable=false)]
        public LongProp[] longProps { get; set; }
        [XmlArrayItem("floatProp", IsNullable=false)]
        public FloatProp[] floatProps { get; set; }
        [XmlArrayItem("dateProp", IsNullable=false)]
        public DateProp[] dateProps { get; set; }
        [XmlArrayItem("booleanProp", IsNullable=false)]
        public BooleanProp[] booleanProps { get; set; }
    }

    /// <summary>
    /// Every property type here is a name/value pair; only the CLR type of value differs between
    /// them.
    /// </summary>
    [XmlType(Namespace="http://schemas.hp.com/ucmdb/1/types/props")]
    public class StrProp {
        public string name { get; set; }
        public string value { get; set; }
    }

    [XmlType(Namespace="http://schemas.hp.com/ucmdb/1/types/props")]
    public class IntProp {
        public string name { get; set; }
        /// <summary>
        /// A string, unlike LongProp and FloatProp, so integer properties arrive as text and the
        /// caller must parse them.
        /// </summary>
        public string value { get; set; }
    }

    [XmlType(Namespace="http://schemas.hp.com/ucmdb/1/types/props")]
    public class LongProp {
        public string name { get; set; }
        /// <summary>
        /// A missing value element leaves 0, which cannot be told apart from a stored zero.
        /// </summary>
        public long value { get; set; }
    }

    [XmlType(Namespace="http://schemas.hp.com/ucmdb/1/types/props")]
    public class FloatProp {
        public string name { get; set; }
        /// <summary>
        /// A float holds about seven significant digits, so larger or finer numbers lose precision
        /// when they land here.
        /// </summary>
        public float value { get; set; }
    }

    [XmlType(Namespace="http://schemas.hp.com/ucmdb/1/types/props")]
    public class DateProp {
        public string name { get; set; }
        /// <summary>
        /// Dates are kept as text; no DateTime conversion happens during deserialisation, so the
        /// format is whatever the service sends.
        /// </summary>
        public string value { get; set; }
    }

    [XmlType(Namespace="http://schemas.hp.com/ucmdb/1/types/props")]
    public class BooleanProp {
        public string name { get; set; }
        /// <summary>
        /// Only xs:boolean text ("true", "false", "1", "0") parses; any other text makes
        /// deserialisation throw.
        /// </summary>
        public bool value { get; set; }
    }

    /// <summary>
    /// AnonymousType=true maps this class to an inline, unnamed schema type rather than a named
    /// one.
    /// </summary>
    [XmlType(AnonymousType=true, Namespace="http://schemas.hp.com/ucmdb/1/params/query")]
    public class executeTopologyQueryByName {
        public CmdbContext cmdbContext { get; set; }
        /// <summary>
        /// The query is chosen by name alone; no parameters travel with this request.
        /// </summary>
        public string queryName { get; set; }
    }

    [XmlType(AnonymousType=true, Namespace="http://schemas.hp.com/ucmdb/1/params/query")]
    public class executeTopologyQueryWithParameters {
        public CmdbContext cmdbContext { get; set; }
        /// <summary>
        /// Sent as a plain string, so any XML inside it is escaped as text rather than embedded as
        /// child elements.
        /// </summary>
        public string queryXml { get; set; }
        [XmlArrayItem("parameterizedNode", IsNullable=false)]
        public ParameterizedNode[] parameterizedNodes { get; set; }
    }

    [XmlType(AnonymousType=true, Namespace="http://schemas.hp.com/ucmdb/1/params/query")]
    public class executeTopologyQueryByNameResponse {
        /// <summary>
        /// Either member is null after deserialisation when its element is absent, so a reader has
        /// to check both.
        /// </summary>
        public TopologyMap topologyMap { get; set; }
        public ChunkInfo chunkInfo { get; set; }
    }

    /// <summary>
    /// Not marked AnonymousType, unlike its siblings here, so it maps to a named schema type.
    /// </summary>
    [XmlType(Namespace="http://schemas.hp.com/ucmdb/1/params/query")]
    public class executeTopologyQueryByNameWithParametersResponse {
        public TopologyMap topologyMap { get; set; }
        public ChunkInfo chunkInfo { get; set; }
    }

    [XmlType(AnonymousType=true, Namespace="http://schemas.hp.com/ucmdb/1/params/query")]
    public class pullTopologyMapChunks {
        public CmdbContext cmdbContext { get; set; }
        /// <summary>
        /// The property keeps a capitalised name, so the element on the wire is ChunkRequest,
        /// unlike the lower-case members around it.
        /// </summary>
        public ChunkRequest ChunkRequest { get; set; }
    }

    [XmlType(AnonymousType=true, Namespace="http://schemas.hp.com/ucmdb/1/params/query")]
    public class pullTopologyMapChunksResponse {
        /// <summary>
        /// Carries only a topologyMap and has no chunkInfo member, so a pulled chunk returns map
        /// content alone.
        /// </summary>
        public TopologyMap topologyMap { get; set; }
    }

    [XmlType(AnonymousType=true, Namespace="http://schemas.hp.com/ucmdb/1/params/query")]
    public class releaseChunks {
        public CmdbContext cmdbContext { get; set; }
        /// <summary>
        /// Takes the key string rather than the ChunkInfo, so a caller passes the chunksKey from
        /// the earlier response.
        /// </summary>
        public string chunksKey { get; set; }
    }

    /// <summary>
    /// Classes without members: XmlSerializer writes an instance as an empty element and ignores
    /// any child content when reading one back.
    /// </summary>
    public class ParameterizedNode { }
    public class CICountNode { }
    public class CIProp { }
    public class ChangedDataInfo { }
    public class ClassModelQueryGetClassModelIconPathsRequest { }
    public class ClassModelQueryGetClassModelIconPathsResponse { }
    public class ClientIDToCmdbID { }
    public class Condition { }
    public class ImpactStep { }
    public class Parameters { }
    public class ShallowTopology { }
    public class activateJobRequest { }
    public class addCIsAndRelations { }
    public class addCIsAndRelationsResponse { }
    public class addCredentialsEntryRequest { }
    public class addCredentialsEntryResponse { }
    public class addCustomerRequest { }
    public class addCustomerResponse { }
    public class addTriggerCIRequest { }
    public class addTriggerTQLRequest { }
    public class calculateImpact { }
    public class calculateImpactResponse { }
    public class checkDiscoveryProgressRequest { }
    public class checkDiscoveryProgressResponse { }
    public class checkViewDiscoveryProgressRequest { }
    public class checkViewDiscoveryProgressResponse { }
    public class deactivateJobRequest { }
    public class deleteCIsAndRelations { }
    public class deleteCIsAndRelationsResponse { }
    public class disableTriggerTQLRequest { }
    public class dispatchAdHocJobRequest { }
    public class dispatchAdHocJobResopnse { }
    /// <summary>
    /// Has no members, unlike executeTopologyQueryWithParameters above, so an instance carries no
    /// cmdbContext, query name or parameters.
    /// </summary>
    public class executeTopologyQueryByNameWithParameters { }
    public class executeTopologyQueryWithParametersResponse { }
    public class getAllClassesHierarchy { }
    public class getAllClassesHierarchyResponse { }
    public class getCINeighbours { }
    public class getCINeighboursResponse { }
    public class getCIsById { }
    public class getCIsByIdResponse { }
    public class getCIsByType { }
    public class getCIsByTypeResponse { }
    public class getChangedCIs { }
    public class getClassAncestors { }
    public class getClassAncestorsResponse { }
    public class getCmdbClassDefinition { }
    public class getCmdbClassDefinitionResponse { }
    public class getCredentialsEntriesIDsRequest { }
    public class getCredentialsEntriesIDsResponse { }
    public class getCredentialsEntryRequest { }
    public class getCredentialsEntryResponse { }
    public class getDiscoveryJobsNamesRequest { }
    public class getDiscoveryJobsNamesResponse { }
    public class getDomainTypeRequest { }
    public class getDomainTypeResponse { }
    public class getDomainsNamesRequest { }
    public class getDomainsNamesResponse { }
    public class getFilteredCIsByType { }
    public class getFilteredCIsByTypeResponse { }
    public class getImpactPath { }
    public class getImpactPathResponse { }
    public class getImpactRulesByGroupName { }
    public class getImpactRulesByGroupNameResponse { }
    public class getImpactRulesByNamePrefix { }
    public class getImpactRulesByNamePrefixResponse { }
    public class getJobTriggerTqlsRequest { }
    public class getJobTriggerTqlsResponse { }
    public class getProbeIPsRequest { }
    public class getProbeIPsResponse { }
    public class getProbeScopeRequest { }
    public class getProbeScopeResponse { }
    public class getProbesNamesRequest { }
    public class getProbesNamesResponse { }
    public class getQueryNameOfView { }
    public class getQueryNameOfViewResponse { }
    public class getRelationsById { }
    public class getRelationsByIdResponse { }
    public class getTopologyQueryExistingResultByName { }
    public class getTopologyQueryExistingResultByNameResponse { }
    public class getTopologyQueryResultCountByName { }
    public class getTopologyQueryResultCountByNameResponse { }
    public class impactRequest { }
    public class impactResponse { }
    public class isJobActiveRequest { }
    public class isJobActiveResponse { }
    public class isProbeConnectedRequest { }
    public class isProbeConnectedResponce { }
    public class rediscoverCIsRequest { }
    public class rediscoverCIsResponse { }
    public class rediscoverViewCIsRequest { }
    public class rediscoverViewCIsResponse { }
    /// <summary>
    /// Has no members, so a release call leaves nothing in its response to inspect.
    /// </summary>
    public class releaseChunksResponse { }
    public class removeCredentialsEntryRequest { }
    public class removeCustomerRequest { }
    public class removeCustomerResponse { }
    public class removeTriggerCIRequest { }
    public class removeTriggerTQLRequest { }
    public class setTriggerTQLProbesLimitRequest { }
    public class updateCIsAndRelations { }
    public class updateCredentialsEntryRequest { }
    public class updateProbeScopeRequest { }

    /// <summary>
    /// The constructor discards the results array and passes only the error, cancellation flag and
    /// user state to the base, so handlers get Error, Cancelled and UserState but no result value.
    /// </summary>
    public class addCIsAndRelationsCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        internal addCIsAndRelationsCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { }
    }
    public class calculateImpactCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        internal calculateImpactCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { }
    }
    public class deleteCIsAndRelationsCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        internal deleteCIsAndRelationsCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { }
    }
    /// <summary>
    /// Built the same way as the other completed-event args here, so a query's topology map is not
    /// reachable through this object.
    /// </summary>
    public class executeTopologyQueryByNameCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        internal executeTopologyQueryByNameCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { }
    }
    public class executeTopologyQueryByNameWithParametersCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        internal executeTopologyQueryByNameWithParametersCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { }
    }
    public class executeTopologyQueryWithParametersCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        internal executeTopologyQueryWithParametersCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { }
    }
    public class getAllClassesHierarchyCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        internal getAllClassesHierarchyCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { }
    }
    public class getCINeighboursCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        internal getCINeighboursCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { }
    }
    public class getCIsByIdCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        internal getCIsByIdCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { }
    }
    public class getCIsByTypeCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        internal getCIsByTypeCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { }
    }
    public class getChangedCIsCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        internal getChangedCIsCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { }
    }
    public class getClassAncestorsCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        internal getClassAncestorsCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { }
    }
    public class getCmdbClassDefinitionCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        internal getCmdbClassDefinitionCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { }
    }
    public class getFilteredCIsByTypeCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        internal getFilteredCIsByTypeCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { }
    }
    public class getImpactPathCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        internal getImpactPathCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { }
    }
    public class getImpactRulesByGroupNameCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        internal getImpactRulesByGroupNameCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { }
    }
    public class getImpactRulesByNamePrefixCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        internal getImpactRulesByNamePrefixCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { }
    }
    public class getQueryNameOfViewCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        internal getQueryNameOfViewCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { }
    }
    public class getRelationsByIdCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        internal getRelationsByIdCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { }
    }
    public class getTopologyQueryExistingResultByNameCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        internal getTopologyQueryExistingResultByNameCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { }
    }
    public class getTopologyQueryResultCountByNameCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        internal getTopologyQueryResultCountByNameCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { }
    }
    /// <summary>
    /// Only completion status travels here: Error holds the exception passed in, and the pulled map
    /// is not carried.
    /// </summary>
    public class pullTopologyMapChunksCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        internal pullTopologyMapChunksCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { }
    }
    public class releaseChunksCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        internal releaseChunksCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { }
    }
    /// <summary>
    /// The results argument is ignored here as well, so an update's outcome is visible only through
    /// Error and Cancelled.
    /// </summary>
    public class updateCIsAndRelationsCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        internal updateCIsAndRelationsCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { }
    }
}
