/*
 * Singleton component whose constructor, lifecycle overrides and Update all have empty bodies.
 */
using System;using UnityEngine;using System.Collections;using System.Collections.Generic;using Arena;using CYSAREX;public class ArenaUIManager:Singleton<ArenaUIManager>{public ArenaUIManager(){}
protected override void OnAwake(){}protected override void OnDestroyFunc(){}public void Update(){}}
