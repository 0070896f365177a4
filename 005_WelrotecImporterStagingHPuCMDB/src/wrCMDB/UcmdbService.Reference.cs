namespace Welrotec.Importer.Staging.HPuCMDB.wrCMDB {
    using System;
    
    
    /// <remarks/>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.18060")]
    [global::System.SerializableAttribute()]
    [global::System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://schemas.hp.com/ucmdb/1/types/classmodel")]
    public enum AttributeAttrType {
        
        /// <remarks/>
        INTEGER,
        
        /// <remarks/>
        LONG,
        
        /// <remarks/>
        FLOAT,
        
        /// <remarks/>
        DOUBLE,
        
        /// <remarks/>
        INTEGER_LIST,
        
        /// <remarks/>
        STRING,
        
        /// <remarks/>
        STRING_LIST,
        
        /// <remarks/>
        BYTES,
        
        /// <remarks/>
        XML,
        
        /// <remarks/>
        BOOLEAN,
        
        /// <remarks/>
        DATE,
        
        /// <remarks/>
        ENUM,
        
        /// <remarks/>
        CMDB_LIST,
    }
    
    /// <remarks/>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.18060")]
    [global::System.SerializableAttribute()]
    [global::System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://schemas.hp.com/ucmdb/1/types")]
    public enum BooleanConditionBooleanOperator {
        
        /// <remarks/>
        Equal,
        
        /// <remarks/>
        NotEqual,
    }
    
    /// <remarks/>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.18060")]
    [global::System.SerializableAttribute()]
    [global::System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://schemas.hp.com/ucmdb/1/types/history")]
    public enum ChangedDataInfoChangeType {
        
        /// <remarks/>
        NO_CHANGE,
        
        /// <remarks/>
        ROOT_CHANGED,
        
        /// <remarks/>
        RELATED_OBJECT_CHANGED,
        
        /// <remarks/>
        ROOT_AND_OBJECT_CHANGED,
    }
    
    /// <remarks/>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.18060")]
    [global::System.SerializableAttribute()]
    [global::System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://schemas.hp.com/ucmdb/1/types")]
    public enum DateConditionDateOperator {
        
        /// <remarks/>
        Equal,
        
        /// <remarks/>
        NotEqual,
        
        /// <remarks/>
        Greater,
        
        /// <remarks/>
        GreaterEqual,
        
        /// <remarks/>
        Less,
        
        /// <remarks/>
        LessEqual,
        
        /// <remarks/>
        ChangedDuring,
        
        /// <remarks/>
        UnchangedDuring,
    }
    
    /// <remarks/>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.18060")]
    [global::System.SerializableAttribute()]
    [global::System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://schemas.hp.com/ucmdb/1/types")]
    public enum DoubleConditionDoubleOperator {
        
        /// <remarks/>
        Equal,
        
        /// <remarks/>
        NotEqual,
        
        /// <remarks/>
        Greater,
        
        /// <remarks/>
        GreaterEqual,
        
        /// <remarks/>
        Less,
        
        /// <remarks/>
        LessEqual,
        
        /// <remarks/>
        In,
        
        /// <remarks/>
        IsNull,
    }
    
    /// <remarks/>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.18060")]
    [global::System.SerializableAttribute()]
    [global::System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://schemas.hp.com/ucmdb/1/types")]
    public enum FloatConditionFloatOperator {
        
        /// <remarks/>
        Equal,
        
        /// <remarks/>
        NotEqual,
        
        /// <remarks/>
        Greater,
        
        /// <remarks/>
        GreaterEqual,
        
        /// <remarks/>
        Less,
        
        /// <remarks/>
        LessEqual,
        
        /// <remarks/>
        In,
        
        /// <remarks/>
        IsNull,
    }
    
    /// <remarks/>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.18060")]
    [global::System.SerializableAttribute()]
    [global::System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://schemas.hp.com/ucmdb/1/types")]
    public enum IntConditionIntOperator {
        
        /// <remarks/>
        Equal,
        
        /// <remarks/>
        NotEqual,
        
        /// <remarks/>
        Greater,
        
        /// <remarks/>
        GreaterEqual,
        
        /// <remarks/>
        Less,
        
        /// <remarks/>
        LessEqual,
        
        /// <remarks/>
        In,
        
        /// <remarks/>
        IsNull,
    }
    
    /// <remarks/>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.18060")]
    [global::System.SerializableAttribute()]
    [global::System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://schemas.hp.com/ucmdb/1/types")]
    public enum IntListConditionIntListOperator {
        
        /// <remarks/>
        InList,
        
        /// <remarks/>
        IsNull,
    }
    
    /// <remarks/>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.18060")]
    [global::System.SerializableAttribute()]
    [global::System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://schemas.hp.com/ucmdb/1/types")]
    public enum LongConditionLongOperator {
        
        /// <remarks/>
        Equal,
        
        /// <remarks/>
        NotEqual,
        
        /// <remarks/>
        Greater,
        
        /// <remarks/>
        GreaterEqual,
        
        /// <remarks/>
        Less,
        
        /// <remarks/>
        LessEqual,
        
        /// <remarks/>
        In,
        
        /// <remarks/>
        IsNull,
    }
    
    /// <remarks/>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.18060")]
    [global::System.SerializableAttribute()]
    [global::System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://schemas.hp.com/ucmdb/1/types/props")]
    public enum SimplePredefinedPropertyName {
        
        /// <remarks/>
        CONCRETE,
        
        /// <remarks/>
        DERIVED,
        
        /// <remarks/>
        NAMING,
    }
    
    /// <remarks/>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.18060")]
    [global::System.SerializableAttribute()]
    [global::System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://schemas.hp.com/ucmdb/1/types/props")]
    public enum SimpleTypedPredefinedPropertyName {
        
        /// <remarks/>
        CONCRETE,
        
        /// <remarks/>
        NAMING,
    }
    
    /// <remarks/>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.18060")]
    [global::System.SerializableAttribute()]
    [global::System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://schemas.hp.com/ucmdb/1/types")]
    public enum StrConditionStrOperator {
        
        /// <remarks/>
        Equal,
        
        /// <remarks/>
        NotEqual,
        
        /// <remarks/>
        Like,
        
        /// <remarks/>
        LikeIgnoreCase,
        
        /// <remarks/>
        In,
        
        /// <remarks/>
        IsNull,
        
        /// <remarks/>
        EqualIgnoreCase,
    }
    
    /// <remarks/>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.18060")]
    [global::System.SerializableAttribute()]
    [global::System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://schemas.hp.com/ucmdb/1/types")]
    public enum StrListConditionStrListOperator {
        
        /// <remarks/>
        InList,
        
        /// <remarks/>
        IsNull,
    }
    
    /// <remarks/>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.18060")]
    [global::System.SerializableAttribute()]
    [global::System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://schemas.hp.com/ucmdb/1/types/classmodel")]
    public enum UcmdbClassClassType {
        
        /// <remarks/>
        CI,
        
        /// <remarks/>
        RELATION,
    }
    
    /// <remarks/>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.18060")]
    [global::System.SerializableAttribute()]
    [global::System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://schemas.hp.com/ucmdb/1/types")]
    public enum XmlConditionXmlOperator {
        
        /// <remarks/>
        IsNull,
    }
    
    /// <remarks/>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.18060")]
    [global::System.SerializableAttribute()]
    [global::System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://schemas.hp.com/ucmdb/1/params/query")]
    public enum getFilteredCIsByTypeConditionsLogicalOperator {
        
        /// <remarks/>
        OR,
        
        /// <remarks/>
        AND,
    }
    
    /// <remarks/>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.17929")]
    public delegate void addCIsAndRelationsCompletedEventHandler(object sender, addCIsAndRelationsCompletedEventArgs e);
    
    /// <remarks/>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.17929")]
    public delegate void calculateImpactCompletedEventHandler(object sender, calculateImpactCompletedEventArgs e);
    
    /// <remarks/>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.17929")]
    public delegate void deleteCIsAndRelationsCompletedEventHandler(object sender, deleteCIsAndRelationsCompletedEventArgs e);
    
    /// <remarks/>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.17929")]
    public delegate void executeTopologyQueryByNameCompletedEventHandler(object sender, executeTopologyQueryByNameCompletedEventArgs e);
    
    /// <remarks/>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.17929")]
    public delegate void executeTopologyQueryByNameWithParametersCompletedEventHandler(object sender, executeTopologyQueryByNameWithParametersCompletedEventArgs e);
    
    /// <remarks/>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.17929")]
    public delegate void executeTopologyQueryWithParametersCompletedEventHandler(object sender, executeTopologyQueryWithParametersCompletedEventArgs e);
    
    /// <remarks/>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.17929")]
    public delegate void getAllClassesHierarchyCompletedEventHandler(object sender, getAllClassesHierarchyCompletedEventArgs e);
    
    /// <remarks/>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.17929")]
    public delegate void getCINeighboursCompletedEventHandler(object sender, getCINeighboursCompletedEventArgs e);
    
    /// <remarks/>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.17929")]
    public delegate void getCIsByIdCompletedEventHandler(object sender, getCIsByIdCompletedEventArgs e);
    
    /// <remarks/>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.17929")]
    public delegate void getCIsByTypeCompletedEventHandler(object sender, getCIsByTypeCompletedEventArgs e);
    
    /// <remarks/>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.17929")]
    public delegate void getChangedCIsCompletedEventHandler(object sender, getChangedCIsCompletedEventArgs e);
    
    /// <remarks/>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.17929")]
    public delegate void getClassAncestorsCompletedEventHandler(object sender, getClassAncestorsCompletedEventArgs e);
    
    /// <remarks/>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.17929")]
    public delegate void getCmdbClassDefinitionCompletedEventHandler(object sender, getCmdbClassDefinitionCompletedEventArgs e);
    
    /// <remarks/>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.17929")]
    public delegate void getFilteredCIsByTypeCompletedEventHandler(object sender, getFilteredCIsByTypeCompletedEventArgs e);
    
    /// <remarks/>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.17929")]
    public delegate void getImpactPathCompletedEventHandler(object sender, getImpactPathCompletedEventArgs e);
    
    /// <remarks/>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.17929")]
    public delegate void getImpactRulesByGroupNameCompletedEventHandler(object sender, getImpactRulesByGroupNameCompletedEventArgs e);
    
    /// <remarks/>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.17929")]
    public delegate void getImpactRulesByNamePrefixCompletedEventHandler(object sender, getImpactRulesByNamePrefixCompletedEventArgs e);
    
    /// <remarks/>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.17929")]
    public delegate void getQueryNameOfViewCompletedEventHandler(object sender, getQueryNameOfViewCompletedEventArgs e);
    
    /// <remarks/>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.17929")]
    public delegate void getRelationsByIdCompletedEventHandler(object sender, getRelationsByIdCompletedEventArgs e);
    
    /// <remarks/>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.17929")]
    public delegate void getTopologyQueryExistingResultByNameCompletedEventHandler(object sender, getTopologyQueryExistingResultByNameCompletedEventArgs e);
    
    /// <remarks/>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.17929")]
    public delegate void getTopologyQueryResultCountByNameCompletedEventHandler(object sender, getTopologyQueryResultCountByNameCompletedEventArgs e);
    
    /// <remarks/>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.17929")]
    public delegate void pullTopologyMapChunksCompletedEventHandler(object sender, pullTopologyMapChunksCompletedEventArgs e);
    
    /// <remarks/>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.17929")]
    public delegate void releaseChunksCompletedEventHandler(object sender, releaseChunksCompletedEventArgs e);
    
    /// <remarks/>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.17929")]
    public delegate void updateCIsAndRelationsCompletedEventHandler(object sender, updateCIsAndRelationsCompletedEventArgs e);
}
