/* Stand-in for the phone's coredll.dll, which Mono loads as libcoredll.so beside the program.
   SetCursor changes no cursor here and gives back no previous one. */
void *SetCursor(void *cursor)
{
    return 0;
}
