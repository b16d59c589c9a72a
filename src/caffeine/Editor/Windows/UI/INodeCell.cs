/*
 * Lets a node cell react to category selection, publish selection and UI refresh.
 */
using Caffeine.Runtime.Core.Models;
using UnityEngine;

namespace Caffeine.Editor.Windows.UI
{
    public interface INodeCell
    {
        void CategorySelected(Node categoryNode);
        void NodeSelectedForPublish(Node node);
        void RefreshUI();
    }
}
