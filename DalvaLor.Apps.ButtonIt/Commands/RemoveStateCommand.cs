/*
 * Deletes a named button state and clears each GUI-state binding that points to it, remembering
 * those bindings for undo. Execute finds the state and scans ButtonStatesForGuiStates for GuiState
 * keys mapped to it. It sets those entries to null, then removes the state from ButtonStates. Undo
 * adds the state back and points each remembered key at it again, so it depends on an Execute
 * having set removedState and boundTo.
 */
using System.Collections;
using DalvaLor.Frameworks.ApplicationLib;
using DalvaLor.GUI.RadControls;
using DalvaLor.Misc.Utilities;
using DalvaLor.Apps.ButtonIt.ProjectClasses;


namespace DalvaLor.Apps.ButtonIt.Commands
{
    public class RemoveStateCommand : Command
    {
        private string stateName;
        private ButtonState removedState;
        /// <summary>
        /// The GuiState keys that mapped to the removed state; Undo rebinds exactly these and no
        /// others.
        /// </summary>
        private ArrayList boundTo;

        public override string Description
        {
            get
            {
                return "Remove State";
            }
        }

        public RemoveStateCommand(string stateName)
        {
            this.stateName = stateName;
        }

        public override void Execute(StdSettings settings)
        {
            AllSettings allSettings = settings as AllSettings;

            removedState = allSettings.GetButtonState(stateName);
            boundTo = new ArrayList();

            // The matching keys are collected first and set in a second loop, because writing to a
            // standard .NET map while enumerating its Keys breaks the enumeration.
            ArrayList unbind = new ArrayList();
            foreach (GuiState gs in allSettings.ButtonStatesForGuiStates.Keys)
            {
                ButtonState mapped = allSettings.ButtonStatesForGuiStates[gs] 
                    as ButtonState;

                if (mapped == removedState)
                {
                    unbind.Add(gs);
                    boundTo.Add(gs);
                }
            }
            foreach (GuiState gs in unbind)
            {
                // The keys stay in the map with a null value instead of being removed, so each
                // GuiState is still listed but unbound.
                allSettings.ButtonStatesForGuiStates[gs] = null;

            }
            allSettings.ButtonStates.Remove(removedState);
        }

        public override StdSettings Undo(StdSettings settings)
        {
            AllSettings allSettings = settings as AllSettings;

            allSettings.ButtonStates.Add(removedState);

            foreach (GuiState gs in boundTo)
            {
                allSettings.ButtonStatesForGuiStates[gs] = removedState;

            }
            return settings;
        }

        public override void NavigateToChange()
        {
            Form1.Instance.GotoBindings();
        }
    }
}
