#pragma warning disable 1591

namespace com.zenteza.www._2003._11.oneStep {
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System;
    using System.Web.Services.Protocols;
    using System.Web.Services;
    using System.ComponentModel;
    using System.Configuration;
    using com.zenteza.www._2003._11.oneStep.encodedTypes;
    
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="QueryServiceSoap", Namespace="http://www.zenteza.com/2003/11/oneStep/")]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(com.zenteza.www._2003._11.oneStep.encodedTypes.ResultSet))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(com.zenteza.www._2003._11.oneStep.encodedTypes.FeatureRow))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(com.zenteza.www._2003._11.oneStep.encodedTypes.Span))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(com.zenteza.www._2003._11.oneStep.encodedTypes.KeyValPair))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(com.zenteza.www._2003._11.oneStep.encodedTypes.Feature))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(com.zenteza.www._2003._11.oneStep.encodedTypes.DrillBase))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(com.zenteza.www._2003._11.oneStep.encodedTypes.WordExpansion))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(com.zenteza.www._2003._11.oneStep.encodedTypes.RespelledWord))]
    public class QueryService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <remarks/>
        public QueryService() {
            // Any value found under this appSettings key, even an empty one, replaces the built-in
            // endpoint; only an absent key falls back to localhost.
            string urlSetting = System.Configuration.ConfigurationSettings.AppSettings["Connector.com.zenteza.www._2003._11.oneStep.QueryService"];
            if ((urlSetting != null)) {
                this.Url = urlSetting + "";
            }
            else {
                this.Url = "http://localhost:80/service/QueryService";
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("http://www.zenteza.com/2003/11/oneStep/getSearchResult", RequestNamespace="http://www.zenteza.com/2003/11/oneStep/", ResponseNamespace="http://www.zenteza.com/2003/11/oneStep/")]
        public com.zenteza.www._2003._11.oneStep.encodedTypes.SearchResult getSearchResult(string arg) {
            // Invoke serializes arg as the single RPC parameter, posts it to Url and blocks until
            // the reply arrives. results[0] holds the return value, and a SOAP fault surfaces as a
            // SoapException.
            object[] results = this.Invoke("getSearchResult", new object[] {
                        arg});
            return ((com.zenteza.www._2003._11.oneStep.encodedTypes.SearchResult)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BegingetSearchResult(string arg, System.AsyncCallback callback, object asyncState) {
            // Returns at once and runs the callback on completion; the returned IAsyncResult must
            // be passed to EndgetSearchResult to collect the result.
            return this.BeginInvoke("getSearchResult", new object[] {
                        arg}, callback, asyncState);
        }
        
        /// <remarks/>
        public com.zenteza.www._2003._11.oneStep.encodedTypes.SearchResult EndgetSearchResult(System.IAsyncResult asyncResult) {
            // Blocks until the request started by BegingetSearchResult completes, and rethrows any
            // error that request raised.
            object[] results = this.EndInvoke(asyncResult);
            return ((com.zenteza.www._2003._11.oneStep.encodedTypes.SearchResult)(results[0]));
        }
    }
}
namespace com.zenteza.www._2003._11.oneStep.encodedTypes {
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System;
    
    
    /// <remarks/>
    [System.Xml.Serialization.SoapTypeAttribute("SearchResult", "http://www.zenteza.com/2003/11/oneStep/encodedTypes")]
    public class SearchResult {
        
        /// <summary>
        /// Fields the reply omits stay null or zero after deserialization, so readers check each
        /// array and object before use.
        /// </summary>
        public ResultSet[] resultSets;
        
        /// <summary>
        /// The pairs are kept as an ordered array rather than a dictionary, so repeated keys and
        /// the reply's order survive.
        /// </summary>
        public KeyValPair[] hooks;
        
        public KeyValPair[] attributes;
        
        public string redirectLocation;
    }
    
    /// <remarks/>
    [System.Xml.Serialization.SoapTypeAttribute("ResultSet", "http://www.zenteza.com/2003/11/oneStep/encodedTypes")]
    public class ResultSet {
        
        /// <summary>
        /// Integer codes such as flags and rank are copied as received; nothing here gives them a
        /// meaning or a range.
        /// </summary>
        public int flags;
        
        public int rank;
        
        public string domain;
        
        public string queryType;
        
        public string querySubType;
        
        public string htmlBizRule;
        
        public string htmlBizRuleTitle;
        
        public Voiceover voiceover;
        
        /// <summary>
        /// DrillDown and DrillSideways both derive from DrillBase without adding members; only
        /// their SOAP type names differ.
        /// </summary>
        public DrillDown drillDown;
        
        public DrillSideways drillSideways;
        
        public SortBy sortBy;
        
        public PageContext pageContext;
        
        public Table table;
        
        /// <summary>
        /// queryInfo and responseHeaders are further ordered key-value arrays, shaped like hooks.
        /// </summary>
        public KeyValPair[] queryInfo;
        
        public KeyValPair[] responseHeaders;
        
        public HiliteTerm hiliteTerm;
        
        public IdentifierChoice identifierChoice;
        
        /// <summary>
        /// May hold TallyFeature instances, since FeatureMetaData registers that subclass.
        /// </summary>
        public FeatureMetaData[] featureOptions;
        
        public KeyValPair[] hooks;
    }
    
    /// <remarks/>
    [System.Xml.Serialization.SoapTypeAttribute("Voiceover", "http://www.zenteza.com/2003/11/oneStep/encodedTypes")]
    public class Voiceover {
        
        public Respelling respelling;
        
        public WordExpansion[] synonymExpansions;
        
        /// <summary>
        /// Plain string arrays copied from the reply; each is null when absent and may be empty
        /// otherwise.
        /// </summary>
        public string[] stopwords;
        
        public string[] expandedWords;
        
        public string[] backoffPhrases;
        
        /// <summary>
        /// The only value-type member of Voiceover, so it reads false when the reply omits it.
        /// </summary>
        public bool wasBackoff;
        
        public string[] noContent;
    }
    
    /// <remarks/>
    [System.Xml.Serialization.SoapTypeAttribute("Respelling", "http://www.zenteza.com/2003/11/oneStep/encodedTypes")]
    public class Respelling {
        
        public int flag;
        
        public string respelledQuery;
        
        /// <summary>
        /// Each RespelledWord pairs two strings, original and respelled, with no check that they
        /// differ.
        /// </summary>
        public RespelledWord[] respelledWords;
    }
    
    /// <remarks/>
    [System.Xml.Serialization.SoapTypeAttribute("RespelledWord", "http://www.zenteza.com/2003/11/oneStep/encodedTypes")]
    public class RespelledWord {
        
        public string original;
        
        public string respelled;
    }
    
    /// <remarks/>
    [System.Xml.Serialization.SoapTypeAttribute("IdentifierChoice", "http://www.zenteza.com/2003/11/oneStep/encodedTypes")]
    public class IdentifierChoice {
        
        /// <summary>
        /// XML text carried as a plain string; nothing here parses it.
        /// </summary>
        public string xml;
    }
    
    /// <remarks/>
    [System.Xml.Serialization.SoapTypeAttribute("HiliteTerm", "http://www.zenteza.com/2003/11/oneStep/encodedTypes")]
    public class HiliteTerm {
        
        public string[] terms;
    }
    
    /// <remarks/>
    [System.Xml.Serialization.SoapTypeAttribute("FeatureRow", "http://www.zenteza.com/2003/11/oneStep/encodedTypes")]
    public class FeatureRow {
        
        /// <summary>
        /// The element type is the empty FeatureValue base. Each element's xsi:type picks one of
        /// the twenty subclasses registered on FeatureValue, and NullValue, which has no fields,
        /// can fill a slot.
        /// </summary>
        public FeatureValue[] featureValues;
    }
    
    /// <remarks/>
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(FloatValue))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(DateTime))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(SummarizedBool))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(SummarizedDateTime))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(StringValue))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(SummarizedInt))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(BooleanValue))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(SummarizedFloat))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(NullValue))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(ImageUrl))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(IntValue))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(TextExtract))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(SummarizedTextExtract))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(SummarizedTaxonomy))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(Link))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(SummarizedLink))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(Taxonomy))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(SummarizedText))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(TallyFeatureValue))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(SummarizedImageUrl))]
    [System.Xml.Serialization.SoapTypeAttribute("FeatureValue", "http://www.zenteza.com/2003/11/oneStep/encodedTypes")]
    public class FeatureValue {
    }
    
    /// <remarks/>
    [System.Xml.Serialization.SoapTypeAttribute("StringValue", "http://www.zenteza.com/2003/11/oneStep/encodedTypes")]
    public class StringValue : FeatureValue {
        
        public string value;
    }
    
    /// <remarks/>
    [System.Xml.Serialization.SoapTypeAttribute("SummarizedInt", "http://www.zenteza.com/2003/11/oneStep/encodedTypes")]
    public class SummarizedInt : FeatureValue {
        
        /// <summary>
        /// SummarizedInt and SummarizedFloat each hold a minValue and maxValue pair; no order
        /// between the two is enforced.
        /// </summary>
        public int minValue;
        
        public int maxValue;
    }
    
    /// <remarks/>
    [System.Xml.Serialization.SoapTypeAttribute("SummarizedBool", "http://www.zenteza.com/2003/11/oneStep/encodedTypes")]
    public class SummarizedBool : FeatureValue {
        
        /// <summary>
        /// Two independent bools, so both may be true at once.
        /// </summary>
        public bool hasTrue;
        
        public bool hasFalse;
    }
    
    /// <remarks/>
    [System.Xml.Serialization.SoapTypeAttribute("TallyFeatureValue", "http://www.zenteza.com/2003/11/oneStep/encodedTypes")]
    public class TallyFeatureValue : FeatureValue {
        
        /// <summary>
        /// Wraps another FeatureValue, which may be any registered subclass, including another
        /// TallyFeatureValue.
        /// </summary>
        public FeatureValue featureValue;
        
        public int tallyCount;
        
        public string constraintType;
        
        public string constraintOp;
        
        public int flags;
        
        public string label;
        
        /// <summary>
        /// children makes TallyFeatureValue a tree of any depth, so code that walks it must recurse
        /// and handle null children arrays.
        /// </summary>
        public TallyFeatureValue[] children;
    }
    
    /// <remarks/>
    [System.Xml.Serialization.SoapTypeAttribute("SummarizedText", "http://www.zenteza.com/2003/11/oneStep/encodedTypes")]
    public class SummarizedText : FeatureValue {
        
        /// <summary>
        /// SummarizedText, SummarizedImageUrl, SummarizedTextExtract, SummarizedTaxonomy and
        /// SummarizedLink each pair an element array with an int flags field copied as received.
        /// </summary>
        public string[] strings;
        
        public int flags;
    }
    
    /// <remarks/>
    [System.Xml.Serialization.SoapTypeAttribute("BooleanValue", "http://www.zenteza.com/2003/11/oneStep/encodedTypes")]
    public class BooleanValue : FeatureValue {
        
        public bool value;
    }
    
    /// <remarks/>
    [System.Xml.Serialization.SoapTypeAttribute("SummarizedFloat", "http://www.zenteza.com/2003/11/oneStep/encodedTypes")]
    public class SummarizedFloat : FeatureValue {
        
        public double minValue;
        
        public double maxValue;
    }
    
    /// <remarks/>
    [System.Xml.Serialization.SoapTypeAttribute("ImageUrl", "http://www.zenteza.com/2003/11/oneStep/encodedTypes")]
    public class ImageUrl : FeatureValue {
        
        /// <summary>
        /// src and alt are two plain strings; nothing here checks src as a URL.
        /// </summary>
        public string src;
        
        public string alt;
    }
    
    /// <remarks/>
    [System.Xml.Serialization.SoapTypeAttribute("SummarizedImageUrl", "http://www.zenteza.com/2003/11/oneStep/encodedTypes")]
    public class SummarizedImageUrl : FeatureValue {
        
        public ImageUrl[] imageUrls;
        
        public int flags;
    }
    
    /// <remarks/>
    [System.Xml.Serialization.SoapTypeAttribute("FloatValue", "http://www.zenteza.com/2003/11/oneStep/encodedTypes")]
    public class FloatValue : FeatureValue {
        
        public double value;
    }
    
    /// <remarks/>
    [System.Xml.Serialization.SoapTypeAttribute("DateTime", "http://www.zenteza.com/2003/11/oneStep/encodedTypes")]
    public class DateTime : FeatureValue {
        
        /// <summary>
        /// Within this namespace, DateTime names this class, not System.DateTime, because types
        /// declared in a namespace are found before types imported by its using directives.
        /// </summary>
        public int[] comps;
    }
    
    /// <remarks/>
    [System.Xml.Serialization.SoapTypeAttribute("SummarizedDateTime", "http://www.zenteza.com/2003/11/oneStep/encodedTypes")]
    public class SummarizedDateTime : FeatureValue {
        
        /// <summary>
        /// Both bounds are the int-array DateTime class above, so code here that needs
        /// System.DateTime must use its full name or an alias.
        /// </summary>
        public DateTime minValue;
        
        public DateTime maxValue;
    }
    
    /// <remarks/>
    [System.Xml.Serialization.SoapTypeAttribute("IntValue", "http://www.zenteza.com/2003/11/oneStep/encodedTypes")]
    public class IntValue : FeatureValue {
        
        public int value;
    }
    
    /// <remarks/>
    [System.Xml.Serialization.SoapTypeAttribute("TextExtract", "http://www.zenteza.com/2003/11/oneStep/encodedTypes")]
    public class TextExtract : FeatureValue {
        
        public Span[] spans;
        
        /// <summary>
        /// linkUrl is one string for the whole extract, kept apart from the spans.
        /// </summary>
        public string linkUrl;
    }
    
    /// <remarks/>
    [System.Xml.Serialization.SoapTypeAttribute("Span", "http://www.zenteza.com/2003/11/oneStep/encodedTypes")]
    public class Span {
        
        /// <summary>
        /// The @ prefix lets the keyword string serve as a field name; the serialized element is
        /// named string.
        /// </summary>
        public string @string;
        
        /// <summary>
        /// atts is an int passed through as received; this code gives it no meaning.
        /// </summary>
        public int atts;
    }
    
    /// <remarks/>
    [System.Xml.Serialization.SoapTypeAttribute("SummarizedTextExtract", "http://www.zenteza.com/2003/11/oneStep/encodedTypes")]
    public class SummarizedTextExtract : FeatureValue {
        
        public TextExtract[] extracts;
        
        public int flags;
    }
    
    /// <remarks/>
    [System.Xml.Serialization.SoapTypeAttribute("SummarizedTaxonomy", "http://www.zenteza.com/2003/11/oneStep/encodedTypes")]
    public class SummarizedTaxonomy : FeatureValue {
        
        public Taxonomy[] taxonomies;
        
        public int flags;
    }
    
    /// <remarks/>
    [System.Xml.Serialization.SoapTypeAttribute("Taxonomy", "http://www.zenteza.com/2003/11/oneStep/encodedTypes")]
    public class Taxonomy : FeatureValue {
        
        public string[] comps;
    }
    
    /// <remarks/>
    [System.Xml.Serialization.SoapTypeAttribute("Link", "http://www.zenteza.com/2003/11/oneStep/encodedTypes")]
    public class Link : FeatureValue {
        
        public string href;
        
        /// <summary>
        /// Link wraps a FeatureValue, so a link can carry any registered value type, including
        /// another Link.
        /// </summary>
        public FeatureValue featureValue;
        
        public int baseType;
    }
    
    /// <remarks/>
    [System.Xml.Serialization.SoapTypeAttribute("SummarizedLink", "http://www.zenteza.com/2003/11/oneStep/encodedTypes")]
    public class SummarizedLink : FeatureValue {
        
        public Link[] links;
        
        public int flags;
    }
    
    /// <remarks/>
    [System.Xml.Serialization.SoapTypeAttribute("NullValue", "http://www.zenteza.com/2003/11/oneStep/encodedTypes")]
    public class NullValue : FeatureValue {
    }
    
    /// <remarks/>
    [System.Xml.Serialization.SoapTypeAttribute("Table", "http://www.zenteza.com/2003/11/oneStep/encodedTypes")]
    public class Table {
        
        public string label;
        
        /// <summary>
        /// featureMetaDatas and featureRows are separate arrays; nothing here ties the
        /// featureValues of a row to the order or length of the metadata.
        /// </summary>
        public FeatureMetaData[] featureMetaDatas;
        
        public FeatureRow[] featureRows;
        
        /// <summary>
        /// directNavUri is a plain string; nothing here checks it as a URI.
        /// </summary>
        public string directNavUri;
    }
    
    /// <remarks/>
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(FeatureMetaData))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(TallyFeature))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(SortFeature))]
    [System.Xml.Serialization.SoapTypeAttribute("Feature", "http://www.zenteza.com/2003/11/oneStep/encodedTypes")]
    public class Feature {
        
        /// <summary>
        /// Feature registers FeatureMetaData, TallyFeature and SortFeature, so a Feature-typed slot
        /// may arrive as any of the three.
        /// </summary>
        public string id;
        
        public string label;
    }
    
    /// <remarks/>
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(TallyFeature))]
    [System.Xml.Serialization.SoapTypeAttribute("FeatureMetaData", "http://www.zenteza.com/2003/11/oneStep/encodedTypes")]
    public class FeatureMetaData : Feature {
        
        public int baseType;
        
        public int flags;
        
        /// <summary>
        /// Extra attributes as ordered key-value pairs, in the same shape as the hooks arrays.
        /// </summary>
        public KeyValPair[] attrs;
    }
    
    /// <remarks/>
    [System.Xml.Serialization.SoapTypeAttribute("KeyValPair", "http://www.zenteza.com/2003/11/oneStep/encodedTypes")]
    public class KeyValPair {
        
        public string key;
        
        /// <summary>
        /// Either string may be null when the reply omits it.
        /// </summary>
        public string value;
    }
    
    /// <remarks/>
    [System.Xml.Serialization.SoapTypeAttribute("SortFeature", "http://www.zenteza.com/2003/11/oneStep/encodedTypes")]
    public class SortFeature : Feature {
        
        /// <summary>
        /// direction is a raw int; no values for it are defined here.
        /// </summary>
        public int direction;
    }
    
    /// <remarks/>
    [System.Xml.Serialization.SoapTypeAttribute("TallyFeature", "http://www.zenteza.com/2003/11/oneStep/encodedTypes")]
    public class TallyFeature : FeatureMetaData {
        
        /// <summary>
        /// TallyFeature extends FeatureMetaData, so besides these tally values it carries id,
        /// label, baseType, flags and attrs.
        /// </summary>
        public TallyFeatureValue constrainedValue;
        
        /// <summary>
        /// values lists TallyFeatureValue trees, and each of them may nest children.
        /// </summary>
        public TallyFeatureValue[] values;
    }
    
    /// <remarks/>
    [System.Xml.Serialization.SoapTypeAttribute("PageContext", "http://www.zenteza.com/2003/11/oneStep/encodedTypes")]
    public class PageContext {
        
        /// <summary>
        /// All page counters are plain ints taken from the reply; nothing here checks that they
        /// agree, for example that startRow does not exceed endRow.
        /// </summary>
        public int currentPage;
        
        public int totalPages;
        
        public int startRow;
        
        public int endRow;
        
        public int totalRows;
        
        public int totalItems;
        
        public string summarizationAttribute;
    }
    
    /// <remarks/>
    [System.Xml.Serialization.SoapTypeAttribute("SortBy", "http://www.zenteza.com/2003/11/oneStep/encodedTypes")]
    public class SortBy {
        
        public SortFeature[] sortFeatures;
        
        /// <summary>
        /// A plain int; nothing here ties it to an index in sortFeatures, so callers bounds-check
        /// it before indexing.
        /// </summary>
        public int selected;
    }
    
    /// <remarks/>
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(DrillDown))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(DrillSideways))]
    [System.Xml.Serialization.SoapTypeAttribute("DrillBase", "http://www.zenteza.com/2003/11/oneStep/encodedTypes")]
    public class DrillBase {
        
        /// <summary>
        /// Shared by DrillDown and DrillSideways through inheritance.
        /// </summary>
        public TallyFeature[] tallyFeatures;
        
        public int flags;
    }
    
    /// <remarks/>
    [System.Xml.Serialization.SoapTypeAttribute("DrillDown", "http://www.zenteza.com/2003/11/oneStep/encodedTypes")]
    public class DrillDown : DrillBase {
    }
    
    /// <remarks/>
    [System.Xml.Serialization.SoapTypeAttribute("DrillSideways", "http://www.zenteza.com/2003/11/oneStep/encodedTypes")]
    public class DrillSideways : DrillBase {
    }
    
    /// <remarks/>
    [System.Xml.Serialization.SoapTypeAttribute("WordExpansion", "http://www.zenteza.com/2003/11/oneStep/encodedTypes")]
    public class WordExpansion {
        
        public string concept;
        
        /// <summary>
        /// One concept maps to an array of expansion strings, which may be null or empty.
        /// </summary>
        public string[] expansions;
    }
}

#pragma warning restore 1591
