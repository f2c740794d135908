using System.Collections.Generic;

namespace BriveTor.DevTools.UndoRedoSystem
{
    /// <summary>The record of performed actions that could be taken back, newest last.</summary>
    public static class UndoRedo
    {
        public static readonly List<object> history = new List<object>();

        /// <summary>An action that cannot be taken back was performed: what came before it can no longer be undone.</summary>
        public static void PerformedAction() => history.Clear();

        /// <summary>Records an action the player or a bot carried out.</summary>
        public static void PerformedAction(object action, bool performed) => history.Add(action);
    }

    /// <summary>A bot declared a war to unify the land.</summary>
    public class FullUnificationWarAction
    {
        public readonly WarPrompt prompt;
        public readonly Nation attacker, target;

        public FullUnificationWarAction(WarPrompt prompt, Nation attacker, Nation target)
        {
            this.prompt = prompt;
            this.attacker = attacker;
            this.target = target;
        }
    }

    /// <summary>A city was bought as a core.</summary>
    public class PurchaseCoreAction
    {
        public readonly Nation buyer;
        public readonly City city;

        public PurchaseCoreAction(Nation buyer, City city)
        {
            this.buyer = buyer;
            this.city = city;
        }
    }
}
