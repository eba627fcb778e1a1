/*
 * Holds the humanoid bones to compare for a movement; the default constructor gives an empty list,
 * while the other constructor and set keep the caller's own list rather than a copy.
 */
using System.Collections.Generic;
using UnityEngine;

public class MovementData {

    public List<HumanBodyBones> comparing_parts;

    public MovementData(){
        comparing_parts = new List<HumanBodyBones>();
    }

    public MovementData(List<HumanBodyBones> comparing_parts){
        this.comparing_parts = comparing_parts;
    }

    public void set(List<HumanBodyBones> comparing_parts){
        this.comparing_parts = comparing_parts;
    }
    public List<HumanBodyBones> getComparingParts(){
        return comparing_parts;
    }
}
