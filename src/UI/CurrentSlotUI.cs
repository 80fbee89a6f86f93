/*
 * This marks the current save slot by turning on one entry of slotIndicators, plus an optional
 * autosave indicator. While enabled, it listens to Settings.onSaveSlotUpdated and re-marks the
 * current slot. On consoles with an autosave indicator, Start shows autosave instead, until the
 * slot event fires.
 */
using UnityEngine;

using LongStory.App;
using LongStory.Utils;

namespace LongStory.UI {
    public class CurrentSlotUI : MonoBehaviour {
        
        [Header("References")]
        [Tooltip("Current slot indicators.")]
        public GameObject[] slotIndicators;

        [Header("References")]
        [Tooltip("Autosave slot indicator.")]
        public GameObject autosaveSlotIndicator;

        private int _currentSlot;

        private void Start() {
            if (RuntimePlatformHelper.IsConsole() && autosaveSlotIndicator != null) {
                IndicateAutosave();
            } else {
                IndicateCurrentSlot();
            }
        }

        private void OnEnable() {
            Settings.onSaveSlotUpdated += IndicateCurrentSlot;
        }

        private void OnDisable() {
            Settings.onSaveSlotUpdated -= IndicateCurrentSlot;
        }

        public void IndicateSlot(int in_slotIndex) {
            foreach (var indicator in slotIndicators) {
                indicator.SetActive(false);
            }
            EnableAutosaveIndicator(false);
            // The index must lie inside slotIndicators; every other indicator has already been
            // switched off.
            slotIndicators[in_slotIndex].SetActive(true);
        }

        public void IndicateAutosave() {
            foreach (var indicator in slotIndicators) {
                indicator.SetActive(false);
            }
            EnableAutosaveIndicator(true);
        }

        public void IndicateCurrentSlot() {
            foreach (var indicator in slotIndicators) {
                indicator.SetActive(false);
            }

            EnableAutosaveIndicator(false);
            _currentSlot = Settings.SaveSlot;
            // Settings.SaveSlot is used directly as a zero-based index into slotIndicators.
            slotIndicators[_currentSlot].SetActive(true);
        }

        private void EnableAutosaveIndicator(bool value) {
            // The autosave indicator is optional, so each caller can switch it without a null
            // check.
            if (autosaveSlotIndicator != null) {
                autosaveSlotIndicator.SetActive(value);
            }
        }
    }
}
