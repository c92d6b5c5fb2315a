/*
 * Holds the header title and list title for one help topic.
 */
using UnityEngine;

public class HelpContentsInfo : MonoBehaviour
{
    public string HeaderTitle = "HALP";
    public string ListTitle = "halp";
}
