/*
 * Holds a show, hide and fold contract for views, and a per-platform issue record with its repair
 * action.
 */
using System;
using Sirenix.OdinInspector;

namespace Caffeine.Editor.Windows
{
    public interface IView
    {
        void Show();

        void Hide();

        void ToggleFoldoutState();
    }

    internal struct PlatformIssue
    {
        public BuilderProjectManager.Platforms Platform;
        public bool HasIssue;
        public string IssueMessage;
        public Action RepairAction;
    }
}
