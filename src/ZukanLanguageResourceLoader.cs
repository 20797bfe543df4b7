/*
 * Chooses the Japanese or English resource name from LanguageChecker.IsJapanese at the time
 * StartLoading is called. It hands that name to a new ResourceLoaders as a Material load hosted by
 * the stored MonoBehaviour.
 */
using System;
using UnityEngine;

public class ZukanLanguageResourceLoader
{
  private MonoBehaviour forc;
  private string jaRe;
  private string enRe;

  public ZukanLanguageResourceLoader(MonoBehaviour forCoRoutine, string jaResName, string enResName)
  {
    forc = forCoRoutine;
    jaRe = jaResName;
    enRe = enResName;
  }

  public void StartLoading(Action<Material> act)
  {
    ResourceLoaders loaders = new ResourceLoaders();

    string r = LanguageChecker.IsJapanese ? jaRe : enRe;

    loaders.AddLoader<Material>(forc, r, true, act);
  }
}
