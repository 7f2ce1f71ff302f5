using System.Collections.Generic;
using System.Windows.Media;
using System;
using System.ComponentModel;
using GeneralLib;
using System.Collections.Specialized;
using System.Collections.ObjectModel;

namespace LORRAVIA
{
    #region Enums and structs
    /// <summary>
    /// Indicates the method or combination of methods a <see cref="Stage"/> will use to compute pore pressures.
    /// </summary>
    public enum GWMethod
    {
        /// <summary>
        /// None of the following methods.
        /// </summary>
        [Description("None")]
        GW_NONE = 0,
        /// <summary>
        /// Compute pore pressure using conditional spatial phreatic surfaces.
        /// </summary>
        [Description("Phreatic Surfaces")]
        GW_SURFACES = 1 << 0,
        /// <summary>
        /// Compute pore pressure using a steady state pore pressure distribution solution.
        /// </summary>
        [Description("Steady State")]
        GW_STEADYSTATE = 1 << 1,
        /// <summary>
        /// Compute pore pressure using a transient pore pressure distribution solution.
        /// </summary>
        [Description("Transient")]
        GW_TRANSIENT = 3
    }

    public struct GraphableConstantData
    {
        public string label;
        public Color colour;
        public double value;
    }
    #endregion

    #region Container interfaces
    public interface IBackgroundTaskFeedbackContainer : INotifyPropertyChanged
    {
        string BackGroundTaskName { get; set; }
        int BackGroundTaskProgress { get; set; }
        string BackGroundTaskInformation { get; set; }
    }
    #endregion

    #region Copiers
    public interface ICopyAssignable
    {
        public void CopyAssign(object from);
    }

    /// <summary>
    /// The self-referencing constraint lets CopyAssign take the implementing type without a cast.
    /// </summary>
    public interface ICopyAssignable<T> where T:ICopyAssignable<T>
    {
        public void CopyAssign(T from);
    }

    public interface ICopyableSettings
    {
        /// <summary>
        /// Copies the settings in this instance of RFCMiscSettings to another instance of RFCMiscSettings.
        /// </summary>
        /// <param name="otherObj">The instance of RFCMiscSettings to copy to.</param>
        void copy_settings(object otherObj);
    }

    public interface ICopyable<T> where T : ICopyable<T>
    {
        T Copy();
    }
    #endregion

    /// <summary>
    /// Implements a method to generate an application string.
    /// </summary>
    public interface IGenerateAppStrings
    {
        /// <summary>
        /// Gets a string for this instance corresponding to the provided input/output string definition.
        /// </summary>
        /// <param name="stringToGenerate">The string definition to supply.</param>
        string GetAppString(eRFCIOStrings stringToGenerate);
    }

    #region Graphable
    public interface IGraphable
    {
        IGraphable getGraphableCopy();
        void initializeGraphableData();
        string getGraphableID();
        string getGraphableLabel();
        string getGraphableEntityTypeName(bool plural);
        IGraphableEvaluationContext getGraphableLocalContext();
        void setGraphableLocalContext(IGraphableEvaluationContext context);

        bool generateGraphableSampleValues();
        int getGraphableTotalNumSamples();
        /// <summary>
        /// The previous identifier can be passed in to help build the next one. The default is
        /// null.
        /// </summary>
        IGraphableSampleIdentifier getGraphableSampleID(int sampleIndex, IGraphableSampleIdentifier previousSampleID = default);
        GraphableDataValue getGraphableSampleValue(int sampleIndex);

        bool getGraphableHasConstants(IGraphableEvaluationContext context);
        GraphableConstantData[] getGraphableConstantData(IGraphableEvaluationContext context);

        void disposeGraphableData();
        public int NodeMaterial { get; }
    }

    /// <summary>
    /// Interface for objects that can resolve properties indirectly, e.g. a <see cref="DiscreteGraphableSampleIdentifier"/> which can return its stage index.
    /// </summary>
    public interface IGraphableContextResolver
    {
        /// <summary>
        /// Returns the <see cref="Stage"/> under which the data come from.
        /// </summary>
        Stage GetContextStage();
        /// <summary>
        /// Returns the reference <see cref="Stage"/> referenced by the data.
        /// </summary>
        Stage GetContextReferenceStage();
        /// <summary>
        /// Returns the data type of the data.
        /// </summary>
        ulong GetContextDataType();
        /// <summary>
        /// Returns the contour range under which the data are defined.
        /// </summary>
        ContourRange GetContextContourRange();
    }

    public interface IGraphableEvaluationContext
    {
        IEnumerable<IGraphableEvaluationContextDimension> Dimensions { get; }
        int NumDimensions { get; }
        IGraphableEvaluationContextDimension getDimension(int dimensionIndex);
        string Label { get; }
    }
    #endregion

    public interface IGraphableEvaluationContextDimension : IEquatable<IGraphableEvaluationContextDimension>
    {
        string Label { get; }
    }

    public interface IGraphableProvider
    {
        GraphableBase GraphContext
        { get; }
    }

    public interface IGraphableSampleIdentifier
    {
        string ValueTypeLabel { get; }
        GraphableDataValue DataValue { get; }
        int NumSupplementaryInfo { get; }
        string getSupplementaryInfoTypeLabel(int supplementaryInfoIndex);
        string getSupplementaryInfoValue(int supplementaryInfoIndex);
    }

    public interface IGraphableSampleWithLocationIdentifier : IGraphableSampleIdentifier
    {
        string LocationString { get; }
        GraphableDataValue LocationX { get; }
        GraphableDataValue LocationY { get; }
        GraphableDataValue LocationZ { get; }
    }

    #region Has defaults interfaces
    /// <summary>
    /// Adds a method to any class which calls <see cref="RFCDefaultsManager"/> file IO methods with the class itself as the source sampler.
    /// These methods read or write an implicit text file for the class instance, or restore the class instance from that file.
    /// </summary>
    public interface IHasDefaultsIO
    {
        /// <summary>
        /// A method which will reset all appropriate members of this object to their default values. This method should be maintainable for as long as the class has members.
        /// </summary>
        void restore_defaults();
        void io_defaults(bool read, IStagedProject proj);
        string DEFAULTS_FILENAME { get; }
    }

    /// <summary>
    /// Adds methods to obtain a string description and save / restore the defaults of a class instance in / from a static memory space.
    /// </summary>
    public interface IHasDefaults
    {
        string DescriptionString
        { get; }

        /// <summary>
        /// Save the current values in the class instance as the new default values.
        /// </summary>
        /// <returns>Whether the save operation was successful.</returns>
        bool SaveCurrentAsDefaults();

        /// <summary>
        /// Restore the current values in the class instance from the default values.
        /// </summary>
        void RestoreFromDefaults();
    }
    #endregion

    #region Async
    /// <summary>
    /// Like ILongActionListener, but specific to background threads asynchronously manipulating an <see cref="RFCApp"/> due to an UI request.
    /// </summary>
    public interface IAsyncAction
    {
        LORRAVIABackgroundWorker Worker { get; set; }
    }

    /// <summary>
    /// Adds methods to a class to initiate and communicate lifecycle information of background <see cref="BackgroundWorker"/> threads.
    /// </summary>
    public interface ILongActionHandler
    {
        /// <summary>
        /// Signals a long action if a task needs to be completed that could freeze the GUI. Methods on this instance may then be called to control the background action.
        /// </summary>
        /// <param name="action_title">Title of this long action, to communicate with the UI.</param>
        /// <param name="is_finite">Whether this long action is of finite or infinite (recurring) duration, to communicate with the UI.</param>
        /// <param name="can_cancel">Whether this long action can be cancelled, to communicate with the UI.</param>
        /// <param name="on_cancel">An optional method to call when the long action is cancelled.</param>
        void SetupLongAction(string action_title, bool is_finite, bool can_cancel, CancelEventHandler on_cancel = null);

        /// <summary>
        /// Call after SetupLongAction. Synchronous.
        /// </summary>
        object DoLongAction(DoWorkEventHandler DoWork, object arg);
        bool DoLongActionModeless(DoWorkEventHandler DoWork, object arg, EventHandler<RunWorkerCompletedEventArgs> OnComplete);

        /// <remarks>
        /// Dispatches parameter <paramref name="fn"/> to the GUI thread. 
        /// If the current thread is already the GUI thread this method calls the dispatch method and returns its return value.
        /// Otherwise it returns <see langword="false"/>.
        /// </remarks>
        public bool ExecOnGUI(Delegate fn);

        /// <summary>
        /// Send a keep-alive request, indicating the background thread is still functioning.
        /// </summary>
        void KeepAlive();

        System.Windows.Threading.Dispatcher GuiDispatcher { get; set; }
    }
    #endregion

    #region Collection events
    /// <summary>
    /// Supplies a non-indexed collection changed event.
    /// </summary>
    public interface INotifyNonIndexedCollectionChanged
    {
        /// <summary>
        /// Occurs when the collection changes.
        /// </summary>
        event NotifyNonIndexedCollectionChangedEventHandler CollectionChanged;
    }

    /// <summary>
    /// Supplies a changed event for a collection as well as the Changed event for its contained elements.
    /// </summary>
    public interface INotifyPreviewCollectionChanged
    {
        /// <summary>
        /// Occurs when a collection changes.
        /// </summary>
        event NotifyCollectionChangedEventHandler PreviewCollectionChanged;
    }
    #endregion

    #region other
    /// <summary>
    /// Interface for a class with a mutable string 'font' property.
    /// </summary>
    public interface IFontProperty
    {
        string get_font_name();
        void set_font_name(string fontName);
    }
    public interface INumberFormatSource
    {
        string getChartNumberFormat();
    }
    public interface IObservableLinkedListIteratorProvider<T> : INonIndexedCollectionIteratorProvider
    {
        LinkedListNode<T> Iterator { get; }
    }
    public interface IObservableModifiableItem : INotifyPropertyChanged
    {
        bool ShouldFireReplaceChange();
    }
    public interface IObservableNonIndexedCollection<T> : ICollection<T>
    {
        void Move(INonIndexedCollectionIteratorProvider newLocation, INonIndexedCollectionIteratorProvider oldLocation);
        void Set(INonIndexedCollectionIteratorProvider iterator, T value);
        T Get(INonIndexedCollectionIteratorProvider iterator);
    }

    /// <summary>
    /// Adds a method to handle vertices changed events.
    /// </summary>
    public interface IOnVertexChangedEvent
    {
        void OnVerticesChanged(object sender, NotifyCollectionChangedEventArgs args);
    }

    public interface IProjectDependency
    {
        #region Project dependency
        bool IsStageImplicit { get; }
        #endregion
    }

    public interface IPropertyListItemGroupGenerator
    {
        IList<PropertyListItemGroup> GetPropertyListGroups(IStagedProject proj);
    }

    public interface IStageFactorContainer<StageableValueType> where StageableValueType: StageableValues
    {
        StageDictionary<StageableValueType> StageFactors { get; }
    }
    public interface IReadOnlyObservableKeyedCollection<TKey, TValue> : INotifyCollectionChanged, IReadOnlyCollection<TValue>
    {
        bool ReadOnlyContainsKey(TKey key);
        bool ReadOnlyTryGetValue(TKey key, out TValue value);
    }

    /// <summary>
    /// A generic collection of values which have a <see cref="Stage"/> by their context and are CWP. Classes which store stage-based values per project should implement this interface.
    /// </summary>
    public interface IStageableValues
    {
        Stage Stage { get; set; }
    }
    #endregion

    public interface ISerialHierarchicalConvertible
    {
        SerialHierarchicalObjectElement toSerialObject(SerialHierarchicalObjectElement shObject, SerialHierarchicalDocumentWithMetadata shDoc);
        void fromSerialObject(SerialHierarchicalObjectElement shObject, SerialHierarchicalDocumentWithMetadata shDoc);
    }
    interface ISerialHierarchicalObjectForWriting
    {
        void endWriteThis();
    }

    public interface IRFCProperty
    {
        LORRAVIAPropertyTree buildTree(IStagedProject proj);
    }

    public interface IRFCPropertyTypeBuilder
    {
        LORRAVIAPropertyTree getTreeForType(Type type);
    }

    public interface IRFC2DComparable
    {
        double X
        { get; set; }

        double Y
        { get; set; }
    }

    public interface IRFCStatsProperty
    {
        StatsDictionary GetStatsMap();
    }

    public interface ISamplePoint
    {
        double getX();
        double getY();
    }

    public interface IStagedProject : IProjectDependency
    {
        PropertyData ExcavatedMaterialOb();
        PropertyData DummyPropOb();
        int NumStages { get; }
        Units GetUnits();

        int getIndex(Stage stage);
        bool lessThan(Stage s0, Stage s1);
        bool lessThanOrEqual(Stage s0, Stage s1);
        /// <summary>
        /// Returns the stage distance between s0 and s1, counterpart to plus.
        /// </summary>
        int subtract(Stage s0, Stage s1);
        Stage plus(Stage stage, int increment);
        Stage next(Stage stage);
        Stage previous(Stage stage);

        ReadOnlyObservableCollection<Stage> Stages { get; }
        KeyedEventProcessor<NotifyCollectionChangedEventArgs> KeyedStageCollectionChangeEventProc { get; }
        event NotifyCollectionChangedEventHandler PreviewStageCollectionChange;
        KeyedEventProcessor<NotifyCollectionChangedEventArgs> KeyedPreviewStageCollectionChangeEventProc { get; }
        event ListChangedEventActionGenerator PreviewStageCollectionChangeActionGenerator;
        IEnumerable<ListChangedEventActionGenerator> getPreviewStageCollectionChangeActionGenerators();
        event ListChangedEventActionGenerator PostStageCollectionChangeActionGenerator;
        IEnumerable<ListChangedEventActionGenerator> getPostStageCollectionChangeActionGenerators();

        void addStage(Stage s);
        bool removeStage(Stage s);
    }
}
