/*
 * Declares HXTabObject as a TabObject subclass that adds no members.
 */
using UnityEngine;

public class HXTabObject : TabObject {

}
