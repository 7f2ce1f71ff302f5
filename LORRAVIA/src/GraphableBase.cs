using System.Collections.Generic;

namespace LORRAVIA
{
    /// <summary>
    /// Base object for graphables... adds constructors, destructors, and implements the basic functions for IGraphable objects, except for methods dependent
    /// on the data types of the implementing class
    /// </summary>
    public abstract class GraphableBase : IGraphable, IGraphableContextResolver
    {
        //Information for the common constructor and generic methods
        private string _parentName;
        /// <summary>
        /// Maps an identifier to a data type code. Setting the same identifier again overwrites the
        /// earlier value.
        /// </summary>
        protected Dictionary<int, ulong> _localDataTypes;
        #region Constructors
        /// <summary>
        /// A default constructor that just sets the parent node name
        /// </summary>
        public GraphableBase(string parentNodeName)
        {
            _parentName = parentNodeName;
            _localDataTypes = new Dictionary<int, ulong>();
        }

        public abstract int NodeMaterial { get; }

        protected void SetLocalDataType(int identifier, ulong dataType)
        {
            _localDataTypes[identifier] = dataType;
        }

        /// <summary>
        /// Will return ulong.MaxValue if none found
        /// </summary>
        /// <param name="identifier"></param>
        /// <returns></returns>
        protected ulong GetLocalDataType(int identifier)
        {
            if (_localDataTypes.TryGetValue(identifier, out ulong type))
                return type;

            // ulong.MaxValue is the "not found" marker, so it cannot be stored as a real data
            // type.
            return ulong.MaxValue;
        }
        #endregion

        #region Meta Implementation Methods
        /// <summary>
        /// Implement to break the link between this graphable and the result being charted.
        /// 
        /// NING - I.E:
        ///     Nulls the SEgmentResult and the CurrentStepModel
        /// 
        /// RBSM:
        ///     Breaks the link between the particleTransform.IsValid... so that results can be disposed
        /// 
        /// This method will be called on initialization to begin charting
        /// This method will also be called via disposeGraphableData (subsequent to setting all solver member variables to null)
        /// </summary>
        protected abstract void detach();

        /// <summary>
        /// Gets a copy of the graphableEvaluationContext being used to locally to evaluate expressions for this graphable.
        /// This is useful for the context to evaluate the entirety in the chart view, to find more formal context hierarchies,
        /// and also to expose the source to the end-user if needed
        /// </summary>
        /// <returns></returns>
        public abstract IGraphableEvaluationContext getGraphableLocalContext();

        /// <summary>
        /// Let's the includer know that it is altering it's own context, and can be ignored when evaluating the hierarchy
        /// </summary>
        protected bool _useProjectViewContext = true;
        public abstract void setGraphableLocalContext(IGraphableEvaluationContext context);

        /// <summary>
        /// Gets a copy of the abstract object... so that the start/end can be set... but does not alter the original
        /// Also specifies a copy of the contourResolver such that new contours are not generated
        /// </summary>
        /// <returns></returns>
        public abstract IGraphable getGraphableCopy();

        #endregion

        #region IGraphable Implementation Methods

        public virtual string getGraphableEntityTypeName(bool plural)
        {
            if (plural)
                return GRAPH_ENTITY_LABEL_PLURAL;
            else
                return GRAPH_ENTITY_LABEL;
        }

        public virtual string getGraphableID()
        {
            return _parentName;
        }

        public virtual string getGraphableLabel()
        {
            // Example: label "Node" with ID "12" gives "Node 12".
            return getGraphableEntityTypeName(false) + " " + getGraphableID();
        }

        public virtual GraphableConstantData[] getGraphableConstantData(IGraphableEvaluationContext context)
        {
            // Default: no constants. Callers must handle null.
            return null;
        }

        public virtual bool getGraphableHasConstants(IGraphableEvaluationContext context)
        {
            return false;
        }

        public abstract void initializeGraphableData();
        public abstract bool generateGraphableSampleValues();
        public abstract int getGraphableTotalNumSamples();
        public abstract GraphableDataValue getGraphableSampleValue(int sampleIndex);
        public abstract IGraphableSampleIdentifier getGraphableSampleID(int sampleIndex, IGraphableSampleIdentifier previousSampleID = null);

        /// <summary>
        /// The destructor that calls all of the detachment and resetting of the sample points 
        /// </summary>
        public virtual void disposeGraphableData()
        {
            // Order: the subclass detaches first, then the flag goes back to its default, so the
            // next charting run uses the project view context again.
            detach();

            _useProjectViewContext = true;
        }

        public virtual bool AreResultsAvailableForThisNode()
        {
            return true;
        }

        public virtual bool ShowSampleLocationOnGraph { get { return false; } }
        public virtual bool ShowSampleIndexOnGraph { get { return false; } }
        #endregion

        #region Graphable-Specific Properties
        protected abstract string GRAPH_ENTITY_LABEL { get; }
        protected abstract string GRAPH_ENTITY_LABEL_PLURAL { get; }
        #endregion

        #region IGraphableContextResolver Specific
        public abstract Stage GetContextStage();
        public abstract Stage GetContextReferenceStage();
        public abstract ulong GetContextDataType();

        public abstract ContourRange GetContextContourRange();
        #endregion
    }
}
