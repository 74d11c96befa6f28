/// <summary>
/// Declares global enumerations of the phases and commands for game, menu, cube, test, master,
/// help, title and score states. Each enum's values number from zero in the order listed.
/// </summary>
public enum enumGamePhase{STANDBY, STARTUP, RUN, OVER, ENDING}
public enum enumMenuPhase{STANDBY, STARTUP, RUN, DONE, GAME1,GAME2,GAME3,HELP, ENDING ,QUIT, STOP}
public enum enumMenuCommand{NONE, START, HELP, QUIT}
public enum enumCubePhase{IDLE, ENTER, HOLD, FALL, STOP, MARK, OVER, EXIT}
public enum enumTestStatus{IDLE, ENTER, FALL,STOP,DONE,MARK,OUT,OVER}
public enum enumMasterPhase{INIT, MENU, GAME, HELP, END, ENDED}
public enum enumHelpPhase{OPENING, RUN,ENDING,ENDED}


public enum enumTitlePhase{OPENING, RUN, HIDE, ENDING, ENDED}

   public enum itsScorePhaseIndex {INIT, OPENING, INMENU, POSTMENU, PREGAME, INGAME, TALLY, POSTGAME, HIDE, ENDING, ENDED}
