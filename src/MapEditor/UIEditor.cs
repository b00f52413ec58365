/*
 * Map editor tool input: click, cancel, three drag stages with a bool returned from OnBeginDrag,
 * and key presses.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace MapEditor {
    public interface UIEditor
    {
        void OnClick(Vector3 position);
        void OnCancel(bool forced);
        bool OnBeginDrag(Vector3 position);
        void OnDrag(Vector3 position);
        void OnEndDrag(Vector3 position);
        void OnKeyPressed(KeyCode key);
    }
}
