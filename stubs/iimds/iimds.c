/*
 * Stand-in for the vendor's native iimds.dll ("Direct Screen": mouse and keyboard replay and
 * recording on the Windows desktop, and its Java hook). It is not a rebuilt driver: it holds
 * only the function that valdaNia.Core calls on every start (MacroManager turns the Java hook
 * on), so the engine can be created here. Mono loads it as libiimds.so for DllImport("iimds.dll").
 * The DS command's replay and recording functions are not in it: DS does not work here.
 */

/* Turns the Java hook on; there is no Java hook to turn on here. */
void HKDLL_SetJava(void)
{
}
