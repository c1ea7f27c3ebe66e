/*
 * Shows the on or off icon on an image to reflect a boolean setting, without storing any state
 * itself.
 */
using UnityEngine;
using UnityEngine.UI;

namespace net.nortaren.infinitestairs.view.button
{
    public class ToggleButton : MonoBehaviour
    {
        [SerializeField] Image _image;

        [SerializeField] Sprite _iconOn;

        [SerializeField] Sprite _iconOff;

        public void SetActive(bool active)
        {
            _image.sprite = active ? _iconOn : _iconOff;
        }
    }
}
