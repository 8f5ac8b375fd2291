{
Research
Research
-1
zedphoto
0
0
}
{
What your scientists have found out.
}
