/*
 * Delegate type taking one GstuSpreadSheet from the GoogleSheetsToUnity library.
 */
using GoogleSheetsToUnity;

public delegate void OnSpreedSheetLoaded(GstuSpreadSheet sheet);
