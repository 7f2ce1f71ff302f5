using System;
using System.Collections.Generic;

namespace LORRAVIA
{
    /// <summary>
    /// A stage of a staged project, used as a key. Its place in the order comes from the project
    /// (IStagedProject.getIndex); AFTER_LAST stands after every stage of any project.
    /// </summary>
    public class Stage
    {
        public static readonly Stage AFTER_LAST = new Stage();
    }

    /// <summary>
    /// Orders stages by their index in the project.
    /// </summary>
    public class StageComparer : IComparer<Stage>
    {
        private readonly IStagedProject _project;

        public StageComparer(IStagedProject project)
        {
            _project = project;
        }

        public int Compare(Stage x, Stage y)
        {
            if (ReferenceEquals(x, y)) return 0;
            if (ReferenceEquals(x, Stage.AFTER_LAST)) return 1;
            if (ReferenceEquals(y, Stage.AFTER_LAST)) return -1;
            return _project.getIndex(x).CompareTo(_project.getIndex(y));
        }
    }

    /// <summary>
    /// Base of the values a StageDictionary holds per stage.
    /// </summary>
    public abstract class StageableValues : IStageableValues, ICloneable
    {
        public Stage Stage { get; set; }

        public abstract object Clone();
    }
}
