/*
 * Undoable action that removes the StageFactors entries of stages taken out of a stage collection
 * and can put them back. Do records the removed stage/factor pairs on its first run only, so a
 * redo after Undo removes the same entries.
 */
namespace LORRAVIA
{
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Linq;
    using System;

    public class UpdateStageFactorsForStageCollectionChangeAction<StageableValueType> : UndoableAction
        where StageableValueType : StageableValues
    {
        private IStageFactorContainer<StageableValueType> _propData;
        private System.Collections.Specialized.NotifyCollectionChangedEventArgs _changeArgs;
        private Dictionary<Stage, StageableValueType> _removedFactors;

        public UpdateStageFactorsForStageCollectionChangeAction(IStageFactorContainer<StageableValueType> propData, NotifyCollectionChangedEventArgs args)
            : base("Update Stage Factors")
        {
            _propData = propData;
            _changeArgs = args;
            this.Affects.Add("Mesh", false);
            this.Affects.Add("Results", true);
        }

        public override bool Do()
        {
            if(_removedFactors == null)
            {
                _removedFactors = new Dictionary<Stage, StageableValueType>();
                // Move and Reset events are ignored. For other actions with OldItems, only stages
                // that still have a factor are recorded: removing S1 and S2 when only S1 has a
                // factor records just S1.
                if ((_changeArgs.Action != NotifyCollectionChangedAction.Move && _changeArgs.Action != NotifyCollectionChangedAction.Reset) && _changeArgs.OldItems != null)
                {
                    foreach (Stage removed in _changeArgs.OldItems.Cast<Stage>().ToList())
                    {
                        if (_propData.StageFactors.ContainsKey(removed))
                        {
                            _removedFactors.Add(removed, _propData.StageFactors[removed]);
                        }
                    }
                }
            }

            foreach (var removed in _removedFactors)
            {
                _propData.StageFactors.Remove(removed.Key);
            }
            return true;
        }

        public override bool Undo()
        {
            foreach (var removed in _removedFactors)
            {
                // Puts back the exact values captured by the first Do.
                _propData.StageFactors.Add(removed.Key, removed.Value);
            }
            return true;
        }
    }
}
