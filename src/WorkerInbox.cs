/*
 * Holds a privately settable static Me reference; WorkerLetter is empty.
 */
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine;
using TMPro;

public class WorkerInbox : MonoBehaviour
{
    public static WorkerInbox Me { get; private set; }
}

public class WorkerLetter
{

}
