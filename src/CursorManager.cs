/*
 * Applies a stored lock flag to Unity's cursor on every physics step. Locked means confined and
 * hidden, unlocked means free and shown, and the flag starts locked.
 */
using CyneVik.Utils;
using UnityEngine;

public class CursorManager : SimpleSingleton<CursorManager>
{
  bool m_cursorIsLocked = true;

  public void SetCursorLock(bool value)
  {
    m_cursorIsLocked = value;
  }

  public bool IsCursorLock()
  {
    return m_cursorIsLocked;
  }

  void FixedUpdate()
  {
    if (m_cursorIsLocked)
    {
      Cursor.lockState = CursorLockMode.Locked;
      Cursor.visible = false;
    }
    else
    {
      Cursor.lockState = CursorLockMode.None;
      Cursor.visible = true;
    }
  }
}
