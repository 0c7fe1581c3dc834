/*
 * Holds the three HUD texts that Program.Play fills with the targets, time and health words.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameUI : MonoBehaviour
{
    public Text targets, time, healthText;
}
