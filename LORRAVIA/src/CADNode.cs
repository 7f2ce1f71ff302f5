using LORRAVIA.Serialization;
using System;
using System.Collections.Specialized;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using LORRAVIAJson;

namespace LORRAVIA
{
  /// <summary>
  /// These methods and members apply to any CAD file object that a user can display (probably drawing sets,
  /// but may extend further.)  Right now the only operation in here allows for sharing the ReferencedStageDictionary
  /// between a drawingset and any asociate geometry drawingsets.  
  /// </summary>
  [BaseClass]
  [RuntimeType]
  public abstract class CADNode : PropertyChangedRaiser, IComparable, ICopyAssignable, IDeserializeCallback<IStagedProject>
  {
    [LORRAVIAJson.SerializableAttribute]
    private string _UID;
    [LORRAVIAJson.SerializableAttribute]
    private string _name;

    protected IStagedProject _stagedProject;

    /// <summary>
    /// Stays null when no project is given, so NodeGrouping can be null.
    /// </summary>
    private ReferencedStageDictionary<GroupModel> _nodeGrouping;

    [DisplayProperty("Name", "Name")]
    [SearchableProperty(true, true)]
    public string Name
    {
      get => _name;
      set
      {
        if (value != _name)
        {
          string oldName = _name;
          _name = value;
          RaisePropertyChanged(nameof(Name), oldName, value);
        }
      }
    }

    public string UID
    {
      get { return _UID; }
    }

    [LORRAVIAJson.SerializableAttribute]
    public string FileLabel { get; protected set; }

    #region constructor_likemethods
    protected CADNode() { }

    public CADNode(string uid, string name, IStagedProject stagedProject)
    {
      _UID = uid;
      _name = name;
      // Both constructors go through Init, as deserialization does via OnDeserialize.
      Init(stagedProject);

    }
    public CADNode(string name, IStagedProject stagedProject) : this(System.Guid.NewGuid().ToString(), name, stagedProject)
    {
    }

    private void Init(IStagedProject stagedProject)
    {
      _stagedProject = stagedProject;

      // wire up so that the node deals with stage-grouping-dictionary additions on its own; does not involve the client.
      // wire up so that if a stage is removed, this node catches it and resolves the grouping dictionary accordingly.
      if (stagedProject != null)
      {
        // These subscriptions hold this node alive for as long as the project lives;
        // DisconnectListeners removes them.
        stagedProject.PreviewStageCollectionChange += OnPreviewStagesChange;
        (stagedProject.Stages as INotifyCollectionChanged).CollectionChanged += OnStagesChanged;

        _nodeGrouping = new ReferencedStageDictionary<GroupModel>(stagedProject, null);
      }
    }
    #endregion

    #region ICopyAssignable
    /// <summary>
    /// Allows for copy assignment of CADNode objects - copies the UID, the name and the file label
    /// </summary>
    /// <param name="from"></param>
    public virtual void CopyAssign(object from)
    {
      CADNode node = (CADNode)from;
      _UID = node._UID;
      _name = node._name;
      this.FileLabel = node.FileLabel;
    }

    #endregion

    #region IDeserializeCallback<IStagedProject>
    public virtual void OnDeserialize(IStagedProject project)
    {
      Init(project);
    }
    #endregion

    #region node/stagedProject Linkage methods! OnStagesChanged and SetStagedProject

    /// <summary>
    /// Useful for those times when we have assigned a node to another project.  Once this happens
    /// we need to Unlink listeners from the current staged project and relink to the new one.
    /// </summary>
    public virtual void DisconnectListeners()
    {
      // Throws NullReferenceException when the node has no staged project.
      _stagedProject.PreviewStageCollectionChange -= OnPreviewStagesChange;
      (_stagedProject.Stages as INotifyCollectionChanged).CollectionChanged -= OnStagesChanged;
    }

    /// <summary>
    /// Ensures that the CADNode is similar to one that has just been loaded from file.
    /// </summary>
    public virtual void ReconnectListeners() 
    {
      // Unsubscribes first so that reconnecting more than once cannot double-subscribe the
      // handlers.
      DisconnectListeners();
      _stagedProject.PreviewStageCollectionChange += OnPreviewStagesChange;
      (_stagedProject.Stages as INotifyCollectionChanged).CollectionChanged += OnStagesChanged;
    }

    public void RelinkStagedProject(IStagedProject stagedProject) 
    {
      if (stagedProject != null) 
      {
        // Handlers are moved from the old project to the new one; the grouping dictionary keeps
        // its original project.
        _stagedProject.PreviewStageCollectionChange -= OnPreviewStagesChange;
        (_stagedProject.Stages as INotifyCollectionChanged).CollectionChanged -= OnStagesChanged;
        _stagedProject = stagedProject;
        _stagedProject.PreviewStageCollectionChange += OnPreviewStagesChange;
        (_stagedProject.Stages as INotifyCollectionChanged).CollectionChanged += OnStagesChanged;
      }
    }

    #endregion

    /// <summary>
    /// This encapsulates which stages are associated with which model grouping types.
    /// </summary>
    public ReferencedStageDictionary<GroupModel> NodeGrouping => _nodeGrouping;

    public void UpdateNodeGrouping(Stage stage, GroupModel groupModel) 
    {
      NodeGrouping?.Update(stage, groupModel);
      RaisePropertyChanged(nameof(NodeGrouping));
    }

    public void AssignNodeGroupingFromFileRead(ReferencedStageDictionary<GroupModel> newGrouping)
    {
      _nodeGrouping = newGrouping;
    }

    virtual public void OnPreviewStagesChange(object sender, NotifyCollectionChangedEventArgs args)
    {
    }
    
    virtual public void OnStagesChanged(object sender, NotifyCollectionChangedEventArgs args)
    {
    }

    #region IComparable Members

    public int CompareTo(object obj)
    {
      CADNode node;
      if ((node = obj as CADNode) != null)
      {
        // Orders by UID, not by name.
        return _UID.CompareTo(node._UID);
      }
      else
      {
        // A non-node argument is compared to the UID as a string; anything other than a string or
        // null throws.
        return _UID.CompareTo(obj);
      }
    }

    #endregion
  }
}
