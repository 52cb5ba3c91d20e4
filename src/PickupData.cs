/*
 * Stores a pickup's type and whether it was collected; new ones start uncollected.
 */
using UnityEngine;
using System;

[System.Serializable]
public struct PickupData {
    public PickupType type;
    public bool isPickedUp;

    public PickupData(PickupType type) {
        this.type = type;
        this.isPickedUp = false;
    }
}
