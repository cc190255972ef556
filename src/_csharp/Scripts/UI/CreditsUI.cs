/*
 * Builds the end credits as a vertical stack of UI lines made from templates. LoadText parses a
 * semicolon-separated text asset into CreditsDef entries, which replace creditsDefs; the inspector
 * array can also be used as it is. StartCredits then clones one template per entry and places each
 * clone below the previous one. Loop shows only the lines inside the visible band and drives the
 * click stopper. Init clears the started flag, and Loop does nothing until StartCredits has run.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

//<summary>
//Credits UI. There is one CreditsUI in the game. It works like a singleton
//</summary>
public class CreditsUI : MonoBehaviour {
  /// <summary>
  /// Each type selects one template. COL_2 fills two Text fields and SPACE fills none.
  /// </summary>
  public enum CreditsType {H1, H2, COL_1, COL_1_MAJ, COL_2, SPACE}; 
  [System.Serializable]
  public class CreditsDef {
    public CreditsType creditsType;
    public string valueA;
    public string valueB;

    public CreditsDef(CreditsType newCreditsType, string newValueA, string newValueB) {
      creditsType = newCreditsType;
      valueA = newValueA;
      valueB = newValueB;
    }
  }

  /// <summary>
  /// Only its y position is read, as the starting offset for stacking.
  /// </summary>
  public RectTransform root = null;                   // Root container of the credits to scale all elements union
  public CreditsLineUI h1Template = null;             // Template for H1 text
  public CreditsLineUI h2Template = null;             // Template for H2 text
  public CreditsLineUI col1Template = null;           // Template for small text 
  public CreditsLineUI col1MajTemplate = null;        // Template for small text column 1 majuscule
  public CreditsLineUI col2Template = null;     	    // Template for small text column 2
  public CreditsLineUI spaceTemplate = null;          // Adding to allow space between lines
  public RectTransform legalMentions = null;          // Legal mentions shown at the end
  public CreditsStopper creditsStopper = null;        // Click stopper option

  public CreditsDef[] creditsDefs = null;             // Credits data
  /// <summary>
  /// Stays null until StartCredits builds it.
  /// </summary>
  private List<CreditsLineUI> creditsLines = null;    // Created lines
  private bool isStarted = false;                     // Started boolean

  //<summary>
  //Init UI
  //</summary>
  public void Init() {
    isStarted = false;
    creditsStopper.gameObject.SetActive(false);
  }

  //<summary>
  //Build credits
  //</summary>
  public void StartCredits() {
    // Only the first call builds lines. Later calls do nothing until Init clears the flag.
    if (! isStarted) {
      float posY = root.position.y;
			float coef = Screen.height / 2160f;

      creditsLines = new List<CreditsLineUI>();

      // Templates are switched on before cloning so that the clones start active, and switched off
      // afterwards so the templates themselves stay hidden.
      h1Template.gameObject.SetActive(true);
      h2Template.gameObject.SetActive(true);
      col1Template.gameObject.SetActive(true);
      col1MajTemplate.gameObject.SetActive(true);
			col2Template.gameObject.SetActive(true);
      spaceTemplate.gameObject.SetActive(true);

      foreach (CreditsDef def in creditsDefs) {
        CreditsLineUI line = null;

        switch (def.creditsType) {
          case CreditsType.H1:    line = Instantiate<CreditsLineUI>(h1Template, transform); line.text[0].text = def.valueA; break;
          case CreditsType.H2:    line = Instantiate<CreditsLineUI>(h2Template, transform); line.text[0].text = def.valueA; break;
          case CreditsType.COL_1: line = Instantiate<CreditsLineUI>(col1Template, transform); line.text[0].text = def.valueA; break; 
          case CreditsType.COL_1_MAJ: line = Instantiate<CreditsLineUI>(col1MajTemplate, transform); line.text[0].text = def.valueA; break;
          // COL_2 templates need at least two Text entries.
          case CreditsType.COL_2: line = Instantiate<CreditsLineUI>(col2Template, transform); line.text[0].text = def.valueA; line.text[1].text = def.valueB; break;
          case CreditsType.SPACE: line = Instantiate<CreditsLineUI>(spaceTemplate, transform); break;
        }

        // An entry whose type is not handled by the switch produces no line and is skipped.
        if (line != null) {
          // Each line goes at minus the running offset. With root y 0, coef 0.5 and line heights
          // 200 and 100, the lines land at 0 and -100, and the legal mentions at -150.
          line.rect.position = new Vector3(line.rect.position.x, (- posY), line.rect.position.z);
          posY += line.rect.sizeDelta.y * coef;
          creditsLines.Add(line);
        }
      }

      legalMentions.position = new Vector3(legalMentions.position.x, (- posY), legalMentions.position.z);
      legalMentions.gameObject.SetActive(true);

      h1Template.gameObject.SetActive(false);
      h2Template.gameObject.SetActive(false);
      col1Template.gameObject.SetActive(false);
			col1MajTemplate.gameObject.SetActive(false);
      col2Template.gameObject.SetActive(false);
      spaceTemplate.gameObject.SetActive(false);
			creditsStopper.gameObject.SetActive(false);

			GameController.GetInstance().GetUIController().inGameCanevas.pixelPerfect = false;

      isStarted = true;
    }
  }

  //<summary>
  //Loop
  //</summary>
  public void Loop() {
    if (isStarted) {
      float coef = Screen.height / 2160f;

      foreach (CreditsLineUI creditsLine in creditsLines) {
        // The world y is turned back into 2160-based units. A line stays active only between -100
        // and 2400 of those units, so on a 1080 screen a line at y 600 reads as 1200 and stays
        // shown.
        float posY = creditsLine.rect.position.y / coef;
        creditsLine.gameObject.SetActive(posY > -100 && posY < 2400);
      }

      creditsStopper.Loop();
    }
  }

  //<summary>
  //Load text to build credits list
  //</summary>
  //<param name="creditsText">Text Asset</param>
  public void LoadText(TextAsset creditsText) {
    List<CreditsDef> newCreditsDefs = new List<CreditsDef>();

    // Trim also strips the carriage return left by CRLF line endings. Blank lines are skipped.
    foreach (string line in creditsText.text.Split('\n')) {
      if (! line.Trim().Equals("")) {
        string[] lineData = line.Trim().Split(';');

        // The tag is not case sensitive. For example, "2col;Role;name" becomes a COL_2 entry with
        // "Role" and "NAME". H1, H2 and 1COLMAJ values are uppercased, while 1COL values and the
        // first column of 2COL keep their case.
        switch (lineData[0].Trim().ToUpper()) {
          case "H1":       newCreditsDefs.Add(new CreditsDef(CreditsType.H1, lineData[1].Trim().ToUpper(), "")); break;
          case "H2":       newCreditsDefs.Add(new CreditsDef(CreditsType.H2, lineData[1].Trim().ToUpper(), "")); break;
          case "1COL":     newCreditsDefs.Add(new CreditsDef(CreditsType.COL_1, lineData[1].Trim(), "")); break;
          case "1COLMAJ":  newCreditsDefs.Add(new CreditsDef(CreditsType.COL_1_MAJ, lineData[1].Trim().ToUpper(), "")); break; 
          case "2COL":     newCreditsDefs.Add(new CreditsDef(CreditsType.COL_2, lineData[1].Trim(), lineData[2].Trim().ToUpper())); break;
          case "SPACE":    newCreditsDefs.Add(new CreditsDef(CreditsType.SPACE, "", "")); break;
          // An unknown tag only logs an error, and that line is dropped.
          default:         Debug.LogError("Invalid Line Id " + lineData[0].ToUpper()); break;
        }
      }
    }

    // The parsed list fully replaces any existing definitions.
    creditsDefs = newCreditsDefs.ToArray();
    Debug.Log("Credits built");
  }
}
