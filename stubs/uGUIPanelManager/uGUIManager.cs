// Stand-in for the uGUIPanelManager kit: panels found by object name and shown or hidden, instantly.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace uGUIPanelManager
{
    public enum PanelState
    {
        Show,
        Hide,
        ToggleIn
    }

    [Serializable]
    public class PanelStateTransform
    {
        /// <summary>Invoked when the panel has finished entering the state (at once: there is no animation).</summary>
        public UnityEvent callAfterEnterState = new UnityEvent();
    }

    public class uGUIManagedPanel : MonoBehaviour
    {
        /// <summary>Hide for an inactive panel; a scene may mark an active one hidden, as the kit leaves a panel it has not shown yet (out of view, not deactivated).</summary>
        public PanelState panelState = PanelState.Show;
        public PanelStateTransform[] stateTransform = { new PanelStateTransform() };
    }

    public class uGUIManager : MonoBehaviour
    {
        public static uGUIManager instance;

        /// <summary>True while a panel animates; transitions are instant, so only the host or a test sets it.</summary>
        public bool atleastonepanelismoving;
        public List<uGUIManagedPanel> managedPanels = new List<uGUIManagedPanel>();

        void Awake()
        {
            instance = this;
        }

        /// <summary>Collects every managed panel of the open scene, inactive ones too; an inactive one is hidden.</summary>
        public void SearchPaneles()
        {
            managedPanels.Clear();
            AddNewPanels();
        }

        void AddNewPanels()
        {
            foreach (GameObject go in EngineHost.AllSceneObjects())
            {
                var panel = go.GetComponent<uGUIManagedPanel>();
                if (panel == null || managedPanels.Contains(panel)) continue;
                if (!go.activeSelf) panel.panelState = PanelState.Hide;
                managedPanels.Add(panel);
            }
        }

        /// <summary>The panel on the object of that name (looking for new panels if it is not known yet), or null.</summary>
        public uGUIManagedPanel FindPanelInst(string panelName)
        {
            managedPanels.RemoveAll(p => p == null);
            uGUIManagedPanel found = managedPanels.Find(p => p.gameObject.name == panelName);
            if (found != null) return found;
            AddNewPanels();
            return managedPanels.Find(p => p.gameObject.name == panelName);
        }

        /// <summary>Show activates the panel and invokes its after-enter event; Hide deactivates it, unless it is hidden already. The flags are ignored.</summary>
        public void SetPanelStateInst(string panelName, PanelState state, bool flag1, bool flag2 = false, bool flag3 = false)
        {
            uGUIManagedPanel panel = FindPanelInst(panelName);
            if (panel == null || state == PanelState.Hide && panel.panelState == state) return;
            panel.panelState = state;
            panel.gameObject.SetActive(state != PanelState.Hide);
            if (state != PanelState.Hide && panel.stateTransform.Length > 0) panel.stateTransform[0].callAfterEnterState.Invoke();
        }

        public static void SetPanelState(string panelName, PanelState state, bool flag1, bool flag2 = false, bool flag3 = false)
        {
            if (instance != null) instance.SetPanelStateInst(panelName, state, flag1, flag2, flag3);
        }
    }
}
