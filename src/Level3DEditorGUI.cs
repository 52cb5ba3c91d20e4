/*
 * A 3D editor GUI component that currently has no behaviour.
 */
using Lean;
using ALLETOR.GuiManager;
using UnityEngine;

public class Level3DEditorGUI : MonoBehaviour
{
}
