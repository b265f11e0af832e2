/*
 * Container subclass with no members of its own.
 */
using UnityEngine;
using LanleTix;

public class FryerContainer : Container {
}
